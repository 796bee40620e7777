/*
 * Configures the wind modifier in the same shape as the other modifiers: type, asset folder,
 * default intensity NONE, event id and localization key, plus a serialized list of Sets. The
 * constructor fills that list with one blank Sets per TIntensity value, and each Sets in turn
 * starts with one zero vector per TDirection value, so every entry has a direction slot to fill.
 * IntensityContext is a plain get/set slot that this class itself never reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TellaDor.Services.Infraction;

namespace TellaDor.Services.EnvironmentService
{
    [Serializable]
    public class WindModifier : ModifierEnvironment
    {
        [SerializeField] List<Sets> _sets;
        /// <summary>
        /// Not serialized and never assigned here, so it holds default(TIntensity), the enum's zero
        /// value, until set.
        /// </summary>
        TIntensity _intensityContext;
        private WindModifier()
        {
            _modifierType = TModifiers.WIND;
            if(_sets == null)
            {
                var TIntesities = (TIntensity[])Enum.GetValues(typeof(TIntensity));
                _sets = new List<Sets>();
                for(int i = 0; i < TIntesities.Length; i++)
                {
                    // Unlike the snow entries, these carry no intensity of their own; only their
                    // count matches the number of TIntensity values.
                    _sets.Add(new Sets());
                }
            }
        }
        #region VARIABLES
        public override TIntensity DefaultIntensity {
            get { return TIntensity.NONE; }
        }
        public override int EventID {
            get { return 3; }
        }

        public TIntensity IntensityContext {
            get { return _intensityContext; }
            set { _intensityContext = value; }
        }

        public List<Sets> SetsModifier {
            get { return _sets; }
            set { _sets = value; }
        }
        public override string Folder {
            get { return ModifierPaths.Wind; }
        }

        public override string LocalizationKey {
            get { return "menu_windy"; }
        }

        public override TModifiers ModifierType {
            get { return _modifierType; }
        }
        #endregion

        [Serializable]
        public class Sets
        {
            [SerializeField] TDirection _defaultDirection;
            [Tooltip("")]
            [SerializeField] WindZone _windZone;
            [Tooltip("Intensidad del viento")]
            [SerializeField] float _intensityWind;
            [SerializeField, Tooltip("Direccion del viento")] List<Vector3> _directionWind;
            [SerializeField] protected LogicsModifier _logicsProperty;
            [SerializeField] protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();

            /// <summary>
            /// When the list is null, adds one zero Vector3 per declared TDirection value, so the
            /// list length equals the number of directions.
            /// </summary>
            public Sets()
            {
                if(_directionWind == null)
                {
                    var directionWind = (TDirection[])Enum.GetValues(typeof(TDirection));
                    _directionWind = new List<Vector3>();
                    for(int i = 0; i < directionWind.Length; i++)
                    {
                        _directionWind.Add(new Vector3());
                    }
                }
            }
            #region GET/SET
            /// <summary>
            /// The property has no setter, but the returned list itself can still be edited.
            /// </summary>
            public List<Vector3> DirectionWind {
                get { return _directionWind; }
            }
            public WindZone WindZone {
                get { return _windZone; }
                set { _windZone = value; }
            }

            public TDirection DefaultDirection {
                get { return _defaultDirection; }
                set { _defaultDirection = value; }
            }

            public float IntensityWind {
                get { return _intensityWind; }
            }

            public LogicsModifier LogicsProperty {
                get { return _logicsProperty; }
                set { _logicsProperty = value; }
            }

            public List<ModifierEnvironment> ModifiersNeeded {
                get { return _modifiersNeeded; }
                set { _modifiersNeeded = value; }
            }
            #endregion
        }
    }
}
