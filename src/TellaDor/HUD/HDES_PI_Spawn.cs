/*
 * Eight numbered spawn selectables plus front and back selectables. Spawn1Button through
 * Spawn8Button are separate fields, not an array, so a ninth would need a new field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_PI_Spawn : AbstractHComponentDescriptor {

        public Selectable Spawn1Button;
        public Selectable Spawn2Button;
        public Selectable Spawn3Button;
        public Selectable Spawn4Button;
        public Selectable Spawn5Button;
        public Selectable Spawn6Button;
        public Selectable Spawn7Button;
        public Selectable Spawn8Button;

        public Selectable SpawnFrontSelectable;
        public Selectable SpawnBackSelectable;
    }
}
