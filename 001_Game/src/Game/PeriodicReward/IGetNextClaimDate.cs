using System;

namespace Game.PeriodicReward
{
    /// <summary>
    /// Reads and overwrites the next date a periodic reward can be claimed.
    /// </summary>
    public interface IGetNextClaimDate
    {
        DateTime Do();
        void Update(DateTime newDate);
    }
}
