/*
 * Contract for a simulator check service. It writes CheckSim requests, reads responses into int
 * codes that isOK and isOKNoActive test, and returns HWID and serial strings with their return
 * messages. It also reads string, bool and int parameters by key, and reports the authentication
 * type, batch mode and whether execution and updates are allowed.
 */
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using System.Xml.Serialization;
using TellaDor.Exceptions;
using TellaDor.Configuration;

namespace TellaDor.Services
{
    public interface ICerberus
    {
        string CheckSim(string request);

        string GetHWID();

        string GetSerial();

        bool isOK(int errorCode);

        bool isOKNoActive(int errorCode);

        string GetStrParameter(string key);

        bool GetBoolParameter(string key);

        int GetIntParameter(string key);



        string GetHWIDfromHWID();

        string GetSerialNumberfromSerialNumber();


        int ReadCheckSimResponse(string response);

        int ReadGetSerialNumberResponse(string response);

        int ReadGetHWIDResponse(string response);

        string WriteCheckSimRequest();

        string WriteCheckSimLauncherRequest();



        string GetReturnMessagefromCHECKSIM();
    

        string GetReturnMessagefromHWID();
     

        string GetReturnMessagefromSerialNumber();


        ContextParamKeys.AuthenticationType GetAuthenticationType();

        bool isBatch();

        bool IsExecutionAllowed();

        bool IsUpdateAllowed();


    }
}
