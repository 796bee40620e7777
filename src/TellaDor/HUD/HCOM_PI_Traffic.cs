/*
 * Instructor traffic panel with no behaviour of its own: both overrides only call
 * InstructorHComponent's versions.
 */
using TellaDor.Services;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_PI_Traffic : InstructorHComponent
    {
        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);
        }
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
        }
    }
}
