/*
 * Loads the consciousness with large bursts of sight stimuli. Ten seconds after enable, a
 * coroutine repeats add, refresh and remove passes, waiting waitTime seconds between passes. Each
 * pass makes as many calls as the integer value of level, and every stimulus uses this object's
 * transform as its source.
 */
using System.Collections;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{
    public class StressAwareness : AwarenessBase
    {
        /// <summary>
        /// The enum values are used as loop counts: LOW makes 1000 calls per pass and HIGH makes
        /// 100000.
        /// </summary>
        public enum StressLevel
        {
            LOW = 1000,
            MEDIUM = 10000,
            HIGH = 100000
        }

        public StressLevel level = StressLevel.LOW;
        public float waitTime = 1f;


        private void OnEnable()
        {
            StartCoroutine(Stress());
        }

        private IEnumerator Stress()
        {
            yield return new WaitForSeconds(10);
            // The loop has no exit. It ends only when Unity stops the coroutine, as when the
            // GameObject is deactivated or the component is destroyed, and each OnEnable starts a
            // new one.
            while (true)
            {
                StressAdd();
                yield return new WaitForSeconds(waitTime);
                StressRefresh();
                yield return new WaitForSeconds(waitTime);
                StressRemove();
                yield return new WaitForSeconds(waitTime);
            }
        }

        private void StressRemove()
        {
            Debug.Log("STRESS: REMOVE");
            for (var i = 0; i < (int)level; i++)
            {
                consciousness.RemoveStimulusBySource(Stimulus.StimulusBase.Type.Sight, transform);
            }
        }

        private void StressRefresh()
        {
            Debug.Log("STRESS: REFRESH");
            if (this != null && transform != null)
            {
                for (var i = 0; i < (int)level; i++)
                {
                    consciousness.RefreshStimulus(new SightStimulus(transform, this));
                }
            }
        }

        private void StressAdd()
        {
            Debug.Log("STRESS: ADD");
            if (this != null && transform != null)
            {
                for (var i = 0; i < (int)level; i++)
                {
                    consciousness.AddStimulus(new SightStimulus(transform, this));
                }
            }
        }
    }
}
