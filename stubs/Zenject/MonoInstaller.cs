// Stand-in for Zenject 5's installers: MonoInstaller (a behaviour listed on a context) and
// Installer<T> (a plain class installed from code); both get the context's container injected.
using UnityEngine;

namespace Zenject
{
    public class MonoInstaller : MonoBehaviour
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public virtual void InstallBindings()
        {
            throw new System.NotImplementedException(GetType() + " does not override InstallBindings.");
        }
    }

    public abstract class InstallerBase
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public abstract void InstallBindings();
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        /// <summary>Makes the installer through the container and runs its InstallBindings.</summary>
        public static void Install(DiContainer container)
        {
            container.Instantiate<TDerived>().InstallBindings();
        }
    }
}
