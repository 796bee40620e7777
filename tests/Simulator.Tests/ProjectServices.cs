using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The global services as the start binds them: the project context made from the prefab that
    /// the start registers (BootScene: GlobalServicesInstaller with the product, the vehicle
    /// catalogue's installer), without the boot scene's start behaviour, so a test initialises only
    /// the services it needs. The engine's part is done by hand: the data folder, the input
    /// manager's data, the station's ports.
    /// </summary>
    internal static class ProjectServices
    {
        /// <summary>The project's container for the product (null: the one the configuration names).</summary>
        internal static DiContainer Make(string productKey = null, int udpPort = 0)
        {
            UnityPlayer.Reset();
            Application.dataPath = BootScene.FindDataPath();
            TestPorts.SetOnNetworkManager(udpPort == 0 ? TestPorts.Udp : udpPort);
            InputManagerData.SetUp();
            BootScene.Register(productKey);
            DiContainer container = ProjectContext.Instance.Container;
            // The context's kernel starts its handlers (the controls' sources, the input filters).
            UnityPlayer.Frame();
            return container;
        }

        /// <summary>
        /// The project's container with its global services initialised in the installer's order
        /// (globalInitializationOrder) up to the given one.
        /// </summary>
        internal static DiContainer StartUpTo(Type last, string productKey = null)
        {
            return StartUpTo(Make(productKey), last);
        }

        internal static DiContainer StartUpTo(DiContainer container, Type last)
        {
            foreach (Type service in container.ResolveId<List<Type>>("globalInitializationOrder"))
            {
                Start(container, service);
                if (service == last)
                {
                    return container;
                }
            }
            throw new ArgumentException(last + " is not a global service of the order");
        }

        /// <summary>
        /// Initialises the given global services (by the interface they are bound to) one after
        /// the other, each once the one before is ready, as the global orchestrator does.
        /// </summary>
        internal static void Start(DiContainer container, params Type[] services)
        {
            foreach (Type type in services)
            {
                var service = (IGlobalService)container.Resolve(type);
                bool ready = false;
                service.OnServiceReady += s => ready = true;
                service.GlobalInitialization();
                for (int frame = 0; frame < 60 && !ready; frame++)
                {
                    UnityPlayer.Frame();
                }
                Assert.True(ready, type.Name);
            }
        }
    }
}
