/*
 * Service contract, also IDisposable, that takes an ad configuration and records ad use info.
 */
using System;

namespace TellaDor.Services
{
    public interface IAdvertisement : IService, IDisposable
    {
        void Configure(IAdConfiguration configuration);

        void SaveAdUse(IAdUseInfo adInfo);
    }
}
