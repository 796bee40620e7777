/*
 * Contract for a wiper service that Zenject initializes and disposes, raising play events with an
 * Animator and stop events.
 */
using System;
using Zenject;
using UnityEngine;

public interface IVehicleWiperManager : IInitializable, IDisposable 
{
    event Action<Animator> OnPlayWiper;
    event Action OnStopWiper;
    int GetWiperStatus();
    Animator GetMainAnimator();
}
