/*
 * Holds the detail view for one results parameter: a header row with scene and exercise time, the
 * parameter's title, description and two sprites, and a praxis-error entry and an infraction
 * entry, each shown as an Image plus a Text.
 */
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Zenject;

namespace TellaDor.HUD
{
    public class HDES_ResultsParamDescription : AbstractHComponentDescriptor
    {
        public GameObject DescriptionRoot;
        public Text DescriptionRowHeaderLabel;

        public Text DescriptionsRowSceneText;
        public Text DescriptionsRowExerciseTimeText;

        public Text ParamTitle;
        public Text ParamDescription;
        public Image ParamSprite;
        public Image ParamMiniSprite;

        public Image PraxisErrorImage;
        public Image InfractionImage;
        public Text PraxisErrorText;
        public Text InfractionText;
    }
}
