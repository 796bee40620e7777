/*
 * An empty MonoBehaviour: attaching it to a GameObject adds no behaviour.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.Configuration;
using Zenject;
using TellaDor.Login;
using TellaDor.Log;

public class InitialFSM : MonoBehaviour 
{
   
}
