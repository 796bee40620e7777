/*
 * Connection manager that creates its socratesSOAP client on the first Call and returns an empty
 * string for every request; its group error code is 2.
 */
using SMKsocratesCOMDLL;

public class SocratesConnectionManager : IConnectionManager
{
    private socratesSOAP socrates;
    public SocratesConnectionManager()
    {
    }

    public string Call(string request)
    {
        if (socrates == null)
        {
            socrates = new socratesSOAP();
        }
        return string.Empty;
    }//Call

    public string GetGroupErrorCode()
    {
        return 2.ToString();
    }
}
