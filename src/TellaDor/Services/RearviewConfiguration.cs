/*
 * Stores rearview camera settings as a Unity asset. It keeps a serialized list of sets, each
 * identified by a configuration id. Each set holds a culling mask, field of view, clip planes, a
 * frames-per-second range and per-layer cull distances. The values are edited in the Inspector
 * through private serialized fields and read at run time through get-only properties.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services {

    [System.Serializable]
    public class RearviewConfiguration : ScriptableObject {
        [SerializeField]
        private List<Sets> _setsRearviews = new List<Sets>(1);

        public List<Sets> SetsRearviews {
            // The same list instance is returned, so callers can add or remove sets even though
            // the property has no setter.
            get { return _setsRearviews; }
        }

        [System.Serializable]
        public class Sets {
            public string ConfigurationId {
                get { return _configurationId; } 
            }

            public int CullingMask {
                // The LayerMask is cast to its integer bit mask, with one bit per layer.
                get { return (int) _cullingMask; }
            }

            public int Fov {
                get { return _FOV; }
            }

            public float Near {
                get { return _near; }
            }

            public float Far {
                get { return _far; }
            }

            public int MinFpsRequired {
                get { return _minFPSRequired; }
            }

            public int MaxFpsRequired {
                get { return _maxFPSRequired; }
            }

            public LogicCameraLayerCullDistances CullDistances {
                get { return _cullDistances; }
            }

            [Tooltip("Intensidad del ambiente de marmoset")]
            [SerializeField]
            private LayerMask _cullingMask;

            /// <summary>
            /// The Inspector limits the field of view to 1 to 179 degrees. Values assigned by other
            /// means are not checked.
            /// </summary>
            [Range(1, 179)]
            [Tooltip("Intensidad del ambiente de marmoset")]
            [SerializeField]
            private int _FOV;

            [Tooltip("Intensidad del ambiente de marmoset")]
            [SerializeField]
            private float _near;

            [Tooltip("Intensidad del ambiente de marmoset")]
            [SerializeField]
            private float _far;

            [Tooltip("Mínimos FPS exigidos. Valor recomendado = 18")]
            [SerializeField]
            private int _minFPSRequired;

            [Tooltip("Máximos FPS exigidos. Valor recomendado = 30")]
            [SerializeField]
            private int _maxFPSRequired;

            [Tooltip("Cull Distances por capa")]
            [SerializeField]
            private LogicCameraLayerCullDistances _cullDistances;

            [Tooltip("Intensidad del ambiente de marmoset")]
            [SerializeField]
            private string _configurationId = "NewSet";
        }


    }
}
