/*
 * Declares gaze event arguments that carry a distance, plus a matching handler delegate.
 */
using UnityEngine;
using UnityEngine.Events;

public struct GazeEventArgs {
    public float distance;
}

public delegate void GazeEventHandler(object sender, GazeEventArgs e);
