/*
 * Disposable scene service that writes IPersistent data as traces.
 */
using System;
using TellaDor.Services;


namespace TellaDor.Services
{
    public interface IPersistentService : ISceneService, IDisposable
    {
        void WriteTrace(IPersistent data);
    }
}
