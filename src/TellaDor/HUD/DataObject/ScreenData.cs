/*
 * Empty abstract ScriptableObject base that ties screen data assets to IScreenData.
 */
using UnityEngine;

namespace TellaDor.HUD.DataObject {
    public abstract class ScreenData : ScriptableObject, IScreenData {
    }
}
