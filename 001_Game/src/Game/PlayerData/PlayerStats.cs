/*
 * Keeps the player's account counters and flags, read once from server JSON and then changed
 * locally through the increment and decrement methods. Dates arrive as millisecond values and are
 * converted through TimeHelper, with a missing or zero value becoming DateTime.MinValue. Two
 * events report notable changes: BecameBuyer on the first profitable purchase and
 * PlayedRandomChanged on each played random game. CopyDataFrom and ClearAll overwrite every value
 * without raising any event.
 */
using System;
using Game.Utils;
using SimpleJSON;

namespace Game.PlayerData
{
    public class PlayerStats
    {
        public delegate void ChangedEventHandler();

        public event EventHandler<EventArgs> BecameBuyer;
        public event ChangedEventHandler PlayedRandomChanged;

        public DateTime CreationDate { get; private set; }
        public int CumulativeLoginDays { get; private set; }
        public bool IsLegacyUser { get; private set; }
        public int PurchasesCount { get; private set; }
        public int ProfitablePurchasesCount { get; private set; }
        public DateTime LastPurchaseDate { get; private set; }
        public int PlayedRandomCount { get; private set; }
        public int WonRandomCount { get; private set; }
        public int LostRandomCount { get; private set; }
        public int QuitRandomCount { get; private set; }
        public int PersonalModelsCount { get; private set; }
        public bool HasEverPlayedFreeMode { get; set; }
        public bool HasEverReplacedModel { get; set; }
        public bool HasEverRemovedModel { get; set; }
        public bool HasEverTimeSkipped { get; set; }

        public PlayerStats(JSONNode data)
        {
            // Keys absent from the JSON read as 0 or false, so a partial payload leaves those
            // stats at their defaults.
            CreationDate = GetDate(data["creationDate"]);
            CumulativeLoginDays = data["cumulativeLoginDays"].AsInt;
            IsLegacyUser = data["legacyUser"].AsBool;
            PurchasesCount = data["purchases"].AsInt;
            ProfitablePurchasesCount = data["profitablePurchases"].AsInt;
            LastPurchaseDate = GetDate(data["lastPurchaseDate"]);
            PlayedRandomCount = data["playedRandom"].AsInt;
            WonRandomCount = data["wonRandom"].AsInt;
            LostRandomCount = data["lostRandom"].AsInt;
            QuitRandomCount = data["quitRandom"].AsInt;
            PersonalModelsCount = data["personalModels"].AsInt;
            HasEverPlayedFreeMode = data["playedFreeMode"].AsBool;
            HasEverReplacedModel = data["modelReplaced"].AsBool;
            HasEverRemovedModel = data["modelRemoved"].AsBool;
            HasEverTimeSkipped = data["timeSkipped"].AsBool;
        }

        private static DateTime GetDate(JSONNode millis)
        {
            // A node holding 0 gives DateTime.MinValue rather than the epoch date, so callers
            // compare against MinValue to detect an unset date.
            return millis != null && millis.AsLong != 0 ? TimeHelper.GetDateTime(millis.AsLong) : DateTime.MinValue;
        }

        public void IncrementPurchases()
        {
            PurchasesCount++;
            // Stamped with server time rather than the device clock.
            LastPurchaseDate = TimeHelper.ServerTime;
        }

        public void IncrementProfitablePurchases()
        {
            ProfitablePurchasesCount++;
            // Fires only on the step from 0 to 1; a second profitable purchase, going from 1 to 2,
            // raises nothing.
            if (ProfitablePurchasesCount == 1 && BecameBuyer != null)
                BecameBuyer(this, EventArgs.Empty);
        }

        public void IncrementPlayedRandomCount()
        {
            PlayedRandomCount++;
            // The won, lost and quit counters change silently; only this counter has a
            // notification.
            if (PlayedRandomChanged != null)
                PlayedRandomChanged();
        }

        public void IncrementWonRandomCount()
        {
            WonRandomCount++;
        }

        public void IncrementLostRandomCount()
        {
            LostRandomCount++;
        }

        public void IncrementQuitRandomCount()
        {
            QuitRandomCount++;
        }

        public void IncrementPersonalModelsCount()
        {
            PersonalModelsCount++;
        }

        public void DecrementPersonalModelsCount()
        {
            PersonalModelsCount--;
        }

        /// <summary>
        /// Copies every value directly, so neither BecameBuyer nor PlayedRandomChanged fires even
        /// when counts change.
        /// </summary>
        public void CopyDataFrom(PlayerStats other)
        {
            CreationDate = other.CreationDate;
            CumulativeLoginDays = other.CumulativeLoginDays;
            IsLegacyUser = other.IsLegacyUser;
            PurchasesCount = other.PurchasesCount;
            ProfitablePurchasesCount = other.ProfitablePurchasesCount;
            LastPurchaseDate = other.LastPurchaseDate;
            PlayedRandomCount = other.PlayedRandomCount;
            WonRandomCount = other.WonRandomCount;
            LostRandomCount = other.LostRandomCount;
            QuitRandomCount = other.QuitRandomCount;
            PersonalModelsCount = other.PersonalModelsCount;
            HasEverPlayedFreeMode = other.HasEverPlayedFreeMode;
            HasEverReplacedModel = other.HasEverReplacedModel;
            HasEverRemovedModel = other.HasEverRemovedModel;
            HasEverTimeSkipped = other.HasEverTimeSkipped;
        }

        public void ClearAll()
        {
            // A stats object built from an empty JSON object holds all defaults: zero counts,
            // false flags and DateTime.MinValue dates.
            CopyDataFrom(new PlayerStats(new JSONClass()));
        }
    }
}
