/*
 * Connection manager that creates one proSimSOAP client on the first Call, reuses it for later
 * requests and reports group error code 3.
 */
using ProSimuladorDLL;
public class ProsimuladorConnectionManager : IConnectionManager
{
    private proSimSOAP prosimulador;

    public ProsimuladorConnectionManager()
    {
    }

    public string Call(string request)
    {
        if (prosimulador == null)
        {
            prosimulador = new proSimSOAP();
        }

        return prosimulador.sendSOAPMessage(request);
    }//Call

    public string GetGroupErrorCode()
    {
        return 3.ToString();
    }
}
