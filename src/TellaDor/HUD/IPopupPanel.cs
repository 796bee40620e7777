/*
 * Popup panel contract built on IStackable. It shows IPopupData with or without a string-to-bool
 * callback, and it can close.
 */
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    public interface IPopupPanel : IStackable
    {
        GameObject firtSelectedObject { get; }

        IGUIService guiManager { get; set; }

        void Show (IPopupData data);

        void Show(IPopupData data, System.Func<string, bool> callback);
        
        void Close();
    }
}
