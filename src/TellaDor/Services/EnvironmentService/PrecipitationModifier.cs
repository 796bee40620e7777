using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Base of the rain and hail modifiers: one preset per intensity for the precipitation cones and
    /// the windshield. Each kind sets _modifierType in its constructor and tells its folder, event
    /// id and localisation key.
    /// </summary>
    public abstract class PrecipitationModifier : ModifierEnvironment
    {
        [SerializeField] List<Sets> _sets;

        /// <summary>
        /// Seeds one preset per TIntensity value, each tagged with its intensity; the presets are
        /// read by the current intensity cast to an index.
        /// </summary>
        protected PrecipitationModifier()
        {
            if (_sets == null)
            {
                var intensities = (TIntensity[])Enum.GetValues(typeof(TIntensity));
                _sets = new List<Sets>();
                for (int i = 0; i < intensities.Length; i++)
                {
                    Sets newSet = new Sets();
                    newSet.Intensity = intensities[i];
                    _sets.Add(newSet);
                }
            }
        }

        #region VARIABLES

        public List<Sets> SetsModifier {
            get { return _sets; }
            set { _sets = value; }
        }

        public override TModifiers ModifierType {
            get { return _modifierType; }
        }

        /// <summary>
        /// Rain and hail fall back to LOW rather than NONE when no intensity is chosen.
        /// </summary>
        public override TIntensity DefaultIntensity {
            get { return TIntensity.LOW; }
        }

        #endregion

        #region CLASES

        /// <summary>
        /// One intensity's preset: the far (F-suffixed) and near precipitation cones and the
        /// windshield drops.
        /// </summary>
        [Serializable]
        public class Sets
        {
            [SerializeField] TIntensity _intensity;
            [SerializeField] bool _activateFar;
            [SerializeField] Vector4 _speedXYScaleZWF;
            [SerializeField] Color _opacity0F;
            [SerializeField] Color _opacity1F;
            [SerializeField] bool _activateNear = true;
            [SerializeField] Vector4 _speedXYScaleZW;
            [SerializeField] Color _opacity0;
            [SerializeField] Color _opacity1;
            [Range(0f, 1f), SerializeField] float _staticRainIntensity;
            [Range(0f, 1f), SerializeField] float _rainRefractionIntensity;
            [SerializeField] Vector2 _burstParticles;
            [Range(-1f, 1f), SerializeField] float _startSpeedParticles;

            #region GET/SET

            public TIntensity Intensity {
                get { return _intensity; }
                set { _intensity = value; }
            }
            public bool ActivateFar {
                get { return _activateFar; }
            }
            public Vector4 SpeedXyScaleZwF {
                get { return _speedXYScaleZWF; }
            }
            public Color Opacity0F {
                get { return _opacity0F; }
            }
            public Color Opacity1F {
                get { return _opacity1F; }
            }
            public bool ActivateNear {
                get { return _activateNear; }
            }
            public Vector4 SpeedXyScaleZw {
                get { return _speedXYScaleZW; }
            }
            public Color Opacity0 {
                get { return _opacity0; }
            }
            public Color Opacity1 {
                get { return _opacity1; }
            }
            public float StaticRainIntensity {
                get { return _staticRainIntensity; }
            }
            public float RainRefractionIntensity {
                get { return _rainRefractionIntensity; }
            }
            public Vector2 BurstParticles {
                get { return _burstParticles; }
            }
            public float StartSpeedParticles {
                get { return _startSpeedParticles; }
            }

            #endregion
        }

        #endregion
    }
}
