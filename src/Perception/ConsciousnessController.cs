/*
 * Holds perceived stimuli grouped by stimulus type in one dictionary, with one list per enum
 * value. Init must run before any add, get or remove, because those index the dictionary by type
 * and a missing key throws. Awareness components feed it through AddStimulus and RefreshStimulus,
 * and readers query the lists by type. Each frame, Update drops stimuli that report they should be
 * forgotten and updates the rest.
 */
using Perception.Stimulus;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Perception
{
    public class ConsciousnessController : MonoBehaviour
    {
        public Dictionary<StimulusBase.Type, List<StimulusBase>> stimuli = new Dictionary<StimulusBase.Type, List<StimulusBase>>();

        public void Init()
        {
            CreateCollection();
        }

        /// <summary>
        /// Assigns a fresh empty list to every enum value, so calling it again discards all held
        /// stimuli.
        /// </summary>
        public void CreateCollection()
        {
            foreach (StimulusBase.Type type in EnumUtils.GetValues<StimulusBase.Type>())
            {
                stimuli[type] = new List<StimulusBase>();
            }
        }

        private void Update()
        {
            foreach (KeyValuePair<StimulusBase.Type, List<StimulusBase>> item in stimuli)
            {
                List<StimulusBase> stimulusList = item.Value;
                // Forgotten stimuli are removed before the update loop runs, so a stimulus is not
                // updated in the frame it is dropped.
                stimulusList.RemoveAll(stimulus => stimulus.ShouldBeForgotten());
                for (int i = 0; i < stimulusList.Count; i++)
                {
                    stimulusList[i].Update();
                }
            }
        }

        /// <summary>
        /// Finds the first stimulus of the same type whose IsSameSource accepts the new one's
        /// Source. If one is found, it absorbs the new stimulus through Refresh and the new object
        /// is discarded; otherwise the new one is added. For example, two refreshes with one source
        /// leave a single list entry.
        /// </summary>
        public void RefreshStimulus<T>(T stimulus) where T : StimulusBase
        {
            StimulusBase stimulusRefresh = GetStimulus(stimulus.type, stimulus.Source);
            if (ObjectUtil.IsNotNull(stimulusRefresh))
            {
                stimulusRefresh.Refresh(stimulus);
                return;
            }

            AddStimulus(stimulus);
        }

        /// <summary>
        /// Appends without checking the source, so repeated calls with one source create several
        /// entries, and GetStimulus then returns only the earliest of them.
        /// </summary>
        public void AddStimulus<T>(T stimulus) where T : StimulusBase
        {
            stimuli[stimulus.type].Add(stimulus);
        }

        /// <summary>
        /// Clears every stimulus of that type first, leaving the new one as the only entry.
        /// </summary>
        public void AddSingleStimulus<T>(T stimulus) where T : StimulusBase
        {
            stimuli[stimulus.type].Clear();
            AddStimulus(stimulus);
        }

        public void RemoveStimulus(StimulusBase stimulus)
        {
            stimuli[stimulus.type].Remove(stimulus);
        }

        /// <summary>
        /// Removes at most one stimulus, the first match for that source.
        /// </summary>
        public void RemoveStimulusBySource(StimulusBase.Type type, object source)
        {
            StimulusBase stimulusRemove = GetStimulus(type, source);
            if (ObjectUtil.IsNotNull(stimulusRemove))
            {
                RemoveStimulus(stimulusRemove);
            }
        }

        public StimulusBase GetStimulus(StimulusBase.Type type, object source)
        {
            return stimuli[type].FirstOrDefault(st => st.IsSameSource(source));
        }

        public T GetStimulus<T>(StimulusBase.Type type, object source) where T : StimulusBase
        {
            return (T)stimuli[type].FirstOrDefault(st => st.IsSameSource(source));
        }

        /// <summary>
        /// Cast is lazy, so the result reflects the list at enumeration time and throws during
        /// enumeration if an entry is not a T.
        /// </summary>
        public IEnumerable<T> GetStimuliByType<T>(StimulusBase.Type type) where T : StimulusBase
        {
            return stimuli[type].Cast<T>();
        }

        public IEnumerable<StimulusBase> GetAllStimuli()
        {
            return stimuli.SelectMany(k => k.Value);
        }

        public IEnumerable<SightStimulus> GetSightStimuli()
        {
            return GetStimuliByType<SightStimulus>(StimulusBase.Type.Sight);
        }

        public IEnumerable<PrioritySignalStimulus> GetTrafficSignalStimuli()
        {
            return GetStimuliByType<PrioritySignalStimulus>(StimulusBase.Type.Traffic_Signal);
        }

        public IEnumerable<TrafficVehicleStimulus> GetTrafficVehicleStimuli()
        {
            return GetStimuliByType<TrafficVehicleStimulus>(StimulusBase.Type.Traffic_Vehicle);
        }

        public IEnumerable<RoadStimulus> GetTrafficRoadStimuli()
        {
            return GetStimuliByType<RoadStimulus>(StimulusBase.Type.Traffic_Road);
        }

        public IEnumerable<TrafficReservedNodeStimulus> GetTrafficNodeStimuli()
        {
            return GetStimuliByType<TrafficReservedNodeStimulus>(StimulusBase.Type.Traffic_Node);
        }

        private void OnDestroy()
        {
            DestroyStimuli();
        }

        private void DestroyStimuli()
        {
            foreach (KeyValuePair<StimulusBase.Type, List<StimulusBase>> item in stimuli)
            {
                List<StimulusBase> list_stimuli = item.Value;
                list_stimuli.Clear();
                list_stimuli = null;
            }
            stimuli.Clear();
            stimuli = null;
        }
    }
}
