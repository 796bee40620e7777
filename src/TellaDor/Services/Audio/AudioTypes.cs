/*
 * Wraps the ids and names the audio service passes to the sound engine, one small class per kind
 * of handle. Each object is set once by its constructor and then only read through getters. A
 * constructor taking only a name leaves the numeric fields at 0, and one taking only ids leaves
 * Name null.
 */
using UnityEngine;

namespace TellaDor.Services.Audio
{

    public class AudioID
    {

        private uint id;
        private string name;

        public AudioID(int id)
        {
            // In the default unchecked context a negative id wraps, e.g. -1 becomes 4294967295.
            this.id = (uint)id;
        }

        public AudioID(uint id)
        {
            this.id = id;
        }

        public AudioID(uint id, string name){

            this.id = id;
            this.name = name;
        }

        public AudioID(string name)
        {

            this.name = name;
        }

        public uint Id
        {
            get
            {
                return id;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
    }


    public class AudioGroupID
    {

        private uint id;
        private uint stateGroup;
        private string name; 

        public AudioGroupID(int id, int stateGroup)
        {
            this.id = (uint)id;
            this.stateGroup = (uint)stateGroup;
        }

        public AudioGroupID(uint id, int stateGroup)
        {
            this.id = id;
            this.stateGroup = (uint)stateGroup;
        }

        /// <summary>
        /// Name-only: Id and Group stay 0.
        /// </summary>
        public AudioGroupID(string name)
        {
            this.name = name;
        }

        public uint Id
        {
            get
            {
                return id;
            }
        }

        public uint Group
        {
            get
            {
                return stateGroup;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
    }

    /// <summary>
    /// Unlike the other wrappers, the Id here is the bank name string, passed unchanged to
    /// AkBankManager.
    /// </summary>
    public class AudioBankId
    {

        private string id;

        public AudioBankId(string id)
        {
            this.id = id;
        }

        public string Id
        {
            get
            {
                return id;
            }
        }
    }

    /// <summary>
    /// Holds the uint returned by AkSoundEngine.PostEvent so StopEvent can pass it back to
    /// StopPlayingID.
    /// </summary>
    public class PlayingAudioId
    {

        private uint id;

        public PlayingAudioId(uint id)
        {
            this.id = id;
        }

        public uint Id
        {
            get
            { 
                return id;
            }
        }
    }
}
