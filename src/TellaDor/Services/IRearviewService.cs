/*
 * Scene service that registers rearview descriptors, returns their configuration, and switches the
 * left and right mirrors, with one bool event per side.
 */
using System;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services
{
    public interface IRearviewService : ISceneService
    {
        /// <summary>
        /// Occurs when the rearview mirrors have been toggled
        /// </summary>
        event Action<bool> OnRightSwitched;
        event Action<bool> OnLeftSwitched;

        void AddRearview(RearviewDescriptor rearviewDescriptor);
        RearviewConfiguration GetConfigurations();
        void SwitchLeftRearviews(bool on);
        void SwitchRightRearviews(bool on);
    }
}
