// Stand-in for the maker's ProSimuladorDLL.proSimSOAP, the blocking client of the training
// server's SOAP calls: returns the reply the stand-in training server makes from the request.
namespace ProSimuladorDLL
{
    public class proSimSOAP
    {
        public string sendSOAPMessage(string request)
        {
            return SMKsocratesCOMDLL.TrainingServer.Answer(request);
        }
    }
}
