/*
 * Instructor with fingerprint data, name, ID, photo texture and a Reset method.
 */
using UnityEngine;

namespace TellaDor
{
    public interface IInstructor : IFingerPrintInfo
    {
        string Name { get; set; }
        string ID { get; set; }

        Texture2D _Photo { get; set; }

        void Reset();
    }
}
