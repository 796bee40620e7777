// Stand-in for the maker's SMKsocratesCOMDLL.socratesSOAP, the client of the training server's
// sign-in and session SOAP calls: the reply, made by the stand-in TrainingServer from the request,
// is handed to the callback before sendSOAPMessage returns.
using System;

namespace SMKsocratesCOMDLL
{
    public class socratesSOAP
    {
        public void sendSOAPMessage(string request, Action<string> onResponse)
        {
            string response = TrainingServer.Answer(request);
            onResponse?.Invoke(response);
        }
    }
}
