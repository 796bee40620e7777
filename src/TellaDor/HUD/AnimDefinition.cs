/*
 * Plain data holder for an animation definition: atlas name, sprite name prefix, an int range, a
 * playback mode and the seconds per frame. It has no logic; each lower-case property reads and
 * writes its protected field directly. The parameterless constructor leaves both strings null, the
 * ints and frameSeconds at 0 and the playback mode at its enum's zero value, so the setters are
 * expected to fill them in. The six-argument constructor sets every field in a single call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class AnimDefinition : IAnimDefinition
    {
        protected string m_atlas;							// item's atlas
        protected string m_spritePrefix;					// item's spritename base (no number)
        protected int m_minValue;						    // the start value for the amount caption
        protected int m_maxValue;							// the end value for the amount caption
        protected ANIM_PLAYBACK_MODE m_playbackType;	    // What kind of playback we want?
        protected float m_frameSeconds;          		    // how long to show each frame.?

        public AnimDefinition()
        { }

        public AnimDefinition(string atlas, string spritePrefix, int minValue, int maxValue, ANIM_PLAYBACK_MODE playbackType, float frameSeconds)
        {
            this.m_atlas = atlas;
            this.m_spritePrefix = spritePrefix;
            this.m_minValue = minValue;
            this.m_maxValue = maxValue;
            this.m_playbackType = playbackType;
            this.m_frameSeconds = frameSeconds;
        }

        public string atlas
        {
            get { return m_atlas; }
            set { m_atlas = value; }
        }

        public string spritePrefix
        {
            get { return m_spritePrefix; }
            set { m_spritePrefix = value; }
        }

        public int minValue
        {
            get { return m_minValue; }
            set { m_minValue = value; }
        }
        public int maxValue
        {
            get { return m_maxValue; }
            set { m_maxValue = value; }
        }
        public ANIM_PLAYBACK_MODE playbackType
        {
            get { return m_playbackType; }
            set { m_playbackType = value; }
        }
        public float frameSeconds
        {
            get { return m_frameSeconds; }
            set { m_frameSeconds = value; }
        }
    }
}
