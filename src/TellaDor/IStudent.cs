/*
 * Student record with fingerprint data; gender and age appear both as code strings and as typed
 * values, alongside a photo string, a photo texture and Reset.
 */
using UnityEngine;

namespace TellaDor
{
    public interface IStudent : IFingerPrintInfo
    {
        string Photo { get; set; }

        string Name { get; set; }

        string GenderCode { get; set; }

        GenderEnum Gender { get; set; }

        string AgeCode { get; set; }

        int Age { get; set; }

        string ZIP { get; set; }

        string ID { get; set; }       

        Texture2D PhotoTexture { get; set; }

        void Reset ();
    }
}
