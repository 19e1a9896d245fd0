using System;

namespace Game.PeriodicReward
{
    /// <summary>
    /// Claims a periodic reward and reports the reward or a failure through callbacks.
    /// </summary>
    public interface IClaimPeriodicReward
    {
        void Do(Action<Domain.PeriodicReward> successCallback, Action failCallback);
    }
}
