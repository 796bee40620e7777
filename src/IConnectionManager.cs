/*
 * Contract that sends an XML string, returns a string reply and exposes a group error code.
 */
using ProSimuladorDLL;
using System.Security.Cryptography;
using UnityEngine;


public interface IConnectionManager{
	
	string Call(string xml);
	string GetGroupErrorCode();
}
