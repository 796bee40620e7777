/*
 * Global service exposing three fingerprint string formats. It has methods to run a working check,
 * start a read and cancel it, plus two bool events.
 */
using System;

namespace TellaDor.Services
{
    public interface IFingerprintService : IGlobalService
    {
        string SocratesFingerprint { get; }

        string ProSimuladorFingerprint { get; }

        string WSQFingerprint { get; }

        event Action<bool> IsWorkingAnswerReceived;

        event Action<bool> ReadFingerprintDone;

        void CheckIsWorking();

        void ReadFingerPrint();

        void CancelRead();
    }
}
