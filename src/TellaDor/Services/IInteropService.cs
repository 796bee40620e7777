/*
 * Disposable interop contract covering system check, login, session begin and end, photo upload
 * and logout. Results arrive through the OnInteropResult event.
 */
using System;
using UnityEngine.Networking;
using TellaDor.Services.Interop;

namespace TellaDor.Services
{
    /// <summary>
    /// Fixed numeric codes written as sums that are evaluated at compile time, so LOGIN equals 5115
    /// and SESSION_END equals 5315.
    /// </summary>
    public enum INTEROP_EXECUTION_TYPE
    {
        LOGIN   = 5100 + 15,
        SESSION_BEGIN = 5200 + 15,
        SESSION_END =  5300 + 15,
        PHOTO =  5400 + 15,
        LOGOUT = 15000
    };

    public delegate void InteropOperationResult(IInterOpResult result);

    public interface IInteropService : IGlobalService, IDisposable
    {
        event InteropOperationResult OnInteropResult;

        IConnectionManager ConnectionManager 
        { 
            get; 
        }

        void CheckSystem();
        void InitialLogin();
        void Login(IStudent student, IInstructor instructor);
        void Logout();
        void BeginExercise();
        void EndExercise(IExerciseResult exerciseResults);
        void SendUserPhoto(IStudent student);
        void Register(WS ws);
    }
}
