/*
 * Popup data for a WS run; WS sets HasFinished after its call step.
 */
using UnityEngine;
using TellaDor.HUD;

public class WSPopUpData : PopUpData
{
    public WSPopUpData()
    {}

    public bool HasFinished { get; set; }
}
