using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the Unity player's part. Points the data path at data/, loads the boot scene
/// for the product given (default: the one the configuration names, the trainee product ST), runs
/// frames until the application quits, the boot flow ends or the frame limit, and exits 0 when
/// the flow ended as designed (the error shown by the simulator FSM).
/// </summary>
public static class Program
{
    private const int MaxFrames = 600;

    public static int Main(string[] args)
    {
        Application.dataPath = BootScene.FindDataPath();
        BootScene.Register(args.Length > 0 ? args[0] : null);
        SceneManager.LoadScene(BootScene.Name);

        int frames = 0;
        while (frames < MaxFrames && !UnityPlayer.QuitRequested && !BootScene.FlowEnded)
        {
            UnityPlayer.Frame();
            frames++;
        }

        PlayMakerFSM fsm = BootScene.SimulatorFsm;
        Console.WriteLine("Runner: " + frames + " frames; simulator FSM state: " + (fsm != null ? fsm.ActiveStateName : "none")
            + (UnityPlayer.QuitRequested ? "; application quit" : string.Empty));
        return BootScene.FlowEnded || UnityPlayer.QuitRequested ? 0 : 1;
    }
}
