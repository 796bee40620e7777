using System;
using System.Collections.Generic;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Initialises the modifier managers when built and keeps the ones whose modifier is enabled.
    /// Dispose reverts the enabled managers, disposes every manager and forgets the enabled ones.
    /// </summary>
    public class ManagersEnvironmentHandler : IDisposable
    {
        private List<IModifiersManager> _modifiersManagers;
        private List<IModifiersManager> _modifiersManagersEnabled = new List<IModifiersManager>();

        /// <summary>
        /// The environment components must exist before this, since managers read them in
        /// Initialize.
        /// </summary>
        public ManagersEnvironmentHandler(List<IModifiersManager> modifiersManagers)
        {
            _modifiersManagers = modifiersManagers;
            foreach (IModifiersManager manager in _modifiersManagers)
            {
                if (ObjectUtil.IsNotNull(manager))
                    manager.Initialize();
            }
        }

        public List<IModifiersManager> ModifiersManagersEnabled
        {
            get { return _modifiersManagersEnabled; }
        }

        public void Dispose()
        {
            // Scene-wide changes (global shader values) would otherwise outlive the scene.
            foreach (IModifiersManager manager in _modifiersManagersEnabled)
                manager.Revert();
            foreach (IModifiersManager manager in _modifiersManagers)
            {
                if (ObjectUtil.IsNotNull(manager))
                    manager.Dispose();
            }
            _modifiersManagersEnabled.Clear();
        }
    }
}
