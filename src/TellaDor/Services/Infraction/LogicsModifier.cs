/*
 * Holds one scenario configuration as a ScriptableObject asset. It has an id plus inspector-set
 * flags for required car lights, cautious driving, adverse weather, forbidden high beams, required
 * fog lights and required wipers. Each flag is exposed through a read-only property, and the class
 * applies none of them itself.
 */
using UnityEngine;
using VehicleDynamics;


namespace TellaDor.Services.Infraction
{
	public class LogicsModifier : ScriptableObject
    {
        [SerializeField]
        private string _configurationId;
        [Tooltip("Define si en esta configuracion el usuario debe activar las luces del vehiculo")]
	    [SerializeField]private bool _carLightsRequired;
	    [Tooltip("Define si en esta configuracion deben activarse las infracciones de conduccion imprudente")]
	    [SerializeField]private bool _cautiousDriving;
	    [Tooltip("Define si esta configuracion se considera meteorologia adversa")]
	    [SerializeField]private bool _badWeather;
        [Tooltip("Define si en esta configuracion el usuario tiene prohibido poner las luces de carretera")]
        [SerializeField]private bool _beamLightsForbidden;
        [Tooltip("Define si en esta configuracion el usuario debe activar las luces antiniebla")]
        [SerializeField]private bool _antifogLightsRequired;
        [Tooltip("Define si en esta configuracion el usuario debe activar las luces antiniebla")]
        [SerializeField]private bool _wipersRequired;

        /// <summary>
        /// The initializer is only the default for new assets; Path returns whatever value the
        /// serialized asset holds.
        /// </summary>
        [SerializeField]private string _path ="Assets/contents/common/SMKSim_Common/logics";


        /// <summary>
        /// The id is set in the inspector and can be queried to tell configurations apart; the
        /// class does not check it for uniqueness.
        /// </summary>
        public string ConfigurationId { get { return _configurationId; } }

        public string Path { get { return _path; } }

    	public bool CarLightsRequired { get { return _carLightsRequired; } }

        public bool BeamLightsForbidden { get { return _beamLightsForbidden; } }

	    public bool CautiousDriving { get { return _cautiousDriving; } }

	    public bool BadWeather { get { return _badWeather; } }

        public bool AntifogLightsRequired { get { return _antifogLightsRequired; } }

        public bool WipersRequired { get { return _wipersRequired; } }
    }

}
