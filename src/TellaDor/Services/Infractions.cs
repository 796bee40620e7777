/*
 * Records the ids of the infractions InfractionService registered and counts the registrations.
 * Initialize must run before AddInfractionEnabled or InfractionsEnabled, as it creates the list;
 * OnDestroy clears and drops it.
 */
using TellaDor.Log;
using TellaDor.Services.Infraction;

namespace TellaDor.Services
{
    public class Infractions : UnityEngine.MonoBehaviour
    {
        private static IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
        private static string logTag = "Infractions";

        private System.Collections.Generic.List<InfractionId> _infractionsList;

        public Infractions()
        {
        }

        public void Initialize()
        {
            _infractionsList = new System.Collections.Generic.List<InfractionId>();
        }

        private int infractionsTypeCount;
        /// <summary>
        /// Veces que han incrementado la lista de infracciones activas
        /// </summary>
        public int InfractionsTypeCount
        {
            get { return infractionsTypeCount; }
            // The assigned value is ignored and the count grows by one; assigning 10 when it is 2
            // gives 3.
            set { infractionsTypeCount++; }
        }

        /// <summary>
        /// Lista de infracciones activas
        /// </summary>
        public InfractionId[] InfractionsEnabled
        {
            // Returns a new array each call, so callers can't change the list.
            get { return _infractionsList.ToArray(); }
        }

        public void AddInfractionEnabled(InfractionId infractionId)
        {
            _infractionsList.Add(infractionId);
        }

        private void OnDestroy()
        {
            _infractionsList.Clear();
            _infractionsList = null;
        }
    }
}
