/*
 * Holds the student card: Texts for name, age, gender, ID and zip, plus photo and background
 * Images.
 */
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_StudentInfo : AbstractHComponentDescriptor
    {
        public Text studentName;
        public Text age;
        public Text gender;
        public Text ID;
        public Text zip;
        public Image texturePhoto;
        public Image background;     
    }
}
