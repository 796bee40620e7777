/*
 * Environment components for debug runs. IsReady stays false and OnReady is never raised here, and
 * the dust cloud and GameObject properties stay null. The deformable surface is a nested object
 * that ignores event handlers, keeps deformation off and returns a collision offset of 1 for every
 * point.
 */
using System;

using UnityEngine;



namespace TellaDor.Services.EnvironmentService {
    public class DebugEnvironmentComponents : IEnvironmentComponents {
        public event Action OnReady;
        private readonly DebugDeformableSurfaceEnvironment deformableSurface;

        public DebugEnvironmentComponents() {
            deformableSurface = new DebugDeformableSurfaceEnvironment();
        }

        public bool IsReady { get; private set; }
        public DustCloudEnvironment DustCloudEnvironment { get; private set; }
        public IDeformableSurfaceEnvironment DeformableSurfaceEnvironment { get { return deformableSurface; } }
        public GameObject EnvEvents { get; private set; }
        public GameObject WindZone { get; private set; }
        public GameObject SunLight { get; private set; }

        private class DebugDeformableSurfaceEnvironment : IDeformableSurfaceEnvironment {

            public DebugDeformableSurfaceEnvironment() {
            }



            /// <summary>
            /// Handlers are discarded, so no environment event ever reaches subscribers.
            /// </summary>
            public event EnvironmentEventDelegate OnEnvEvent {

                add { }

                remove { }

            }

            public bool EnableDeformation { get; private set; }

            public ThicknessSnowMode ThicknessSnowDefault { get; private set; }

            public float GetCollisionOffset(Vector3 point) {

                return 1f;

            }

        }
    }
}
