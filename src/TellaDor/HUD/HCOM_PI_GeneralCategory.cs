/*
 * Instructor component with no behaviour of its own: showing and initializing only pass through to
 * InstructorHComponent.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD {
    public class HCOM_PI_GeneralCategory : InstructorHComponent {

        #region Public Methods
        public override void ShowComponent(object screenData) {
            base.ShowComponent(screenData);
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            base.InitializeComponent(screen, descriptor);
        }
        #endregion
    }
}
