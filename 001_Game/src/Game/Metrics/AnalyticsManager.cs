/*
 * Maintains the player's analytics profile and forwards gameplay events to several analytics
 * taggers through one EventTagger. Initialize builds the tagger list and sends device-level
 * properties, then waits for the player-initialized signal. When that arrives, one handler
 * subscribes to wallet, inventory, base, map, stats, localization and collection changes, and
 * another sends a full snapshot of player properties. Each later change handler re-reads current
 * values from the facades and sends only the keys it affects. Other code sends events and revenue
 * through the public SendEvent and SendRevenue methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor;
using Garvotor.Analytics;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Taggers;
using Garvotor.Analytics.User;
using Garvotor.Localization;
using Garvotor.Utils;
using Game.Data.Player;
using Game.Facades;
using Game.Localization;
using Game.Metrics.Taggers;
using Game.PlayerData;
using Game.Settings;
using Game.Utils;
using UnityEngine;

namespace Game.Metrics
{
    /// <summary>
    /// Lives as a MonoBehaviour singleton, so one instance owns the single EventTagger that every
    /// send in this class goes through.
    /// </summary>
    public class AnalyticsManager : MonoBehaviourSingleton<AnalyticsManager>, IAnalyticsManager
    {
        /// <summary>
        /// Supplies some property key names. The rest come from the static fields of MetricEvents,
        /// so one batch can mix keys from both sources.
        /// </summary>
        private IUserPropertyKeys userPropertyKeys;
        /// <summary>
        /// Stays null until Initialize runs, and every send method dereferences it.
        /// </summary>
        private EventTagger eventTagger;

        /// <summary>
        /// These accessors look up the facade instance on every access rather than caching it, so
        /// handlers always read whatever instance is current.
        /// </summary>
        private WalletFacade WalletFacade => AbstractFacade<WalletFacade>.Instance;
        private MapFacade MapFacade => AbstractFacade<MapFacade>.Instance;
        private BaseFacade BaseFacade => AbstractFacade<BaseFacade>.Instance;
        private PlayerFacade PlayerFacade => AbstractFacade<PlayerFacade>.Instance;
        private InventoryFacade InventoryFacade => AbstractFacade<InventoryFacade>.Instance;
        private PendingAdsService PendingAdsService => GameInstances.pendingAdsService;

        /// <summary>
        /// The order matters: userPropertyKeys must exist before EventTagger.With receives it, and
        /// SetInitialProperties needs both fields. The player listeners are registered last, after
        /// the tagger exists.
        /// </summary>
        protected override void Initialize()
        {
            userPropertyKeys = new ValdelinUserPropertyKeys();
            eventTagger = EventTagger.With(userPropertyKeys, GetTaggers().ToArray());

            SetInitialProperties();

            PlayerFacade.AddPlayerInitializedListener(OnFirstPlayerInitialized);
            PlayerFacade.AddPlayerInitializedListener(OnPlayerInitialized);
        }

        /// <summary>
        /// A lazy iterator, turned into an array once in Initialize. A debug build yields three
        /// taggers and a non-debug build yields five, because the last two are added only when
        /// Debug.isDebugBuild is false.
        /// </summary>
        private IEnumerable<IAnalyticsTagger> GetTaggers()
        {
            // Debug.isDebugBuild picks which of the two key strings this tagger gets.
            yield return new AmplitudeTagger(Debug.isDebugBuild ? "YOUR_AMPLITUDE_DEBUG_API_KEY" : "YOUR_AMPLITUDE_API_KEY");
            yield return new UnityTagger();
            yield return new BrazeTagger();
            if (!Debug.isDebugBuild)
            {
                yield return AppsFlyerTagger.ForAllPlatformsWith("YOUR_APPSFLYER_DEV_KEY", "YOUR_APPLE_APP_ID",
                    "com.example.valdelin");
                yield return new CustomFirebaseTagger();
            }
        }

        /// <summary>
        /// Sends properties that do not depend on the player: platform, app and device language,
        /// and build version. These can be set before any player is loaded.
        /// </summary>
        private void SetInitialProperties()
        {
            var initialProperties = new Dictionary<string, object>
            {
                {MetricEvents.USER_PROPERTY_PLATFORM, EnvironmentUtils.MainPlatform()},
                {userPropertyKeys.LANGUAGE_APP, GameLocalizationManager.Instance.UserLanguage},
                {userPropertyKeys.LANGUAGE_DEVICE, LocalizationManager.Instance.GetSystemLanguage()},
                {MetricEvents.USER_PROPERTY_VERSION, new Garvotor.CI.VersionName().Get}
            };
            eventTagger.SetUserProperties(new Properties(initialProperties));
        }

        public void SendEvent(string eventName)
        {
            eventTagger.TagEvent(eventName);
        }

        public void SendEvent(string eventName, Dictionary<string, object> data)
        {
            eventTagger.TagEvent(eventName, new Properties(data));
        }

        /// <summary>
        /// The decimal amount is cast to double before it reaches RevenueProperties. receiptsign
        /// defaults to null and is passed through unchanged.
        /// </summary>
        public void SendRevenue(string productId, int quantity, decimal totalAmount, string receipt, string currency,
            string receiptsign = null)
        {
            var properties = RevenueProperties.With(productId, quantity, (double) totalAmount, receipt, receiptsign);
            eventTagger.TagRevenueEvent(properties);
        }

        /// <summary>
        /// Only MALE and FEMALE have their own labels. NONE and every other enum value map to
        /// "other".
        /// </summary>
        private string GetGenderFrom(UserGender gender)
        {
            switch (gender)
            {
                case UserGender.MALE:
                    return "male";
                case UserGender.FEMALE:
                    return "female";
                default:
                    return "other";
            }
        }

        /// <summary>
        /// Attaches the incremental handlers below. Each one keeps a slice of the user properties
        /// up to date after the initial snapshot sent by OnPlayerInitialized.
        /// </summary>
        private void OnFirstPlayerInitialized(object sender, EventArgs eventArgs)
        {
            InventoryFacade.AddOnHypercubeItemsChangedListener(OnInventoryChanged);
            BaseFacade.AddPlacedModelsChangedListener(OnSpotsChanged);
            BaseFacade.AddPatchActivatedListener(OnPatchActivated);
            WalletFacade.AddWalletChangedListener(OnWalletChanged);
            WalletFacade.AddHardCurrencyChangedListener(OnGemsChanged);
            WalletFacade.AddSoftCurrencyChangedListener(OnCoinsChanged);
            Player.Instance.XPChanged += OnXPChanged;
            MapFacade.GetMap().Changed += OnMapChanged;
            PlayerFacade.GetStats().BecameBuyer += OnBecameBuyer;
            PlayerFacade.GetStats().PlayedRandomChanged += OnPlayedRandomChanged;
            LocalizationManager.Instance.LanguageChanged += OnLocalizationChanged;
            PlayerFacade.GetPlayer().Collections.AddCompletedChangedListener(OnCollectionCompleted);

            Player.Instance.PlayerInitialized -= OnFirstPlayerInitialized;
        }

        /// <summary>
        /// Sends the complete property set and sets the user id. It also registers
        /// OnUserCollectionInitialized each time this handler runs.
        /// </summary>
        private void OnPlayerInitialized(object sender, EventArgs eventArgs)
        {
            PlayerFacade.AddCollectionsInitializedListener(OnUserCollectionInitialized);

            // Derived values: IS_SOCIAL is true whenever GetSocialNetworks returns a non-null
            // value, even an empty one. IS_BUYER compares ProfitablePurchasesCount with zero, so 0
            // gives false and 1 gives true. A null campaign tag becomes an empty string. The
            // environment is the settings profile's name in lowercase.
            var initialProperties = new Dictionary<string, object>
            {
                {MetricEvents.USER_PROPERTY_ID, PlayerFacade.GetUserId()},
                {userPropertyKeys.USERNAME, PlayerFacade.GetProfile().Name},
                {userPropertyKeys.AGE, PlayerFacade.GetProfile().Age},
                {MetricEvents.USER_PROPERTY_SOCIAL_NETWORK, PlayerFacade.GetMainSocialNetwork()},
                {userPropertyKeys.IS_SOCIAL, PlayerFacade.GetSocialNetworks() != null},
                {userPropertyKeys.COINS_BALANCE, WalletFacade.GetSoftCurrency()},
                {userPropertyKeys.GEMS_BALANCE, WalletFacade.GetHardCurrency()},
                {userPropertyKeys.LEVEL, PlayerFacade.GetUserLevel()},
                {userPropertyKeys.IS_BUYER, PlayerFacade.GetStats().ProfitablePurchasesCount > 0},
                {userPropertyKeys.JOIN_DATE, TimeHelper.ToString(PlayerFacade.GetStats().CreationDate)},
                {userPropertyKeys.DAYS_SINCE_JOIN, PlayerFacade.GetDaysSinceJoin()},
                {userPropertyKeys.AB_TEST_GROUP, PlayerFacade.GetCampaignTag() ?? string.Empty},
                {MetricEvents.USER_PROPERTY_AVATARID, PlayerFacade.GetProfile().AvatarId},
                {MetricEvents.USER_PROPERTY_XP, PlayerFacade.GetUserXp()},
                {MetricEvents.USER_PROPERTY_MODELS_IN_INVENTORY, InventoryFacade.GetHypercubeModels()},
                {MetricEvents.USER_PROPERTY_STAGES_COMPLETED, MapFacade.GetCompletedStagesCount()},
                {MetricEvents.MAX_ISLAND_REACHED, MapFacade.GetMaxIslandReachedIndex()},
                {
                    MetricEvents.USER_PROPERTY_CUMULATIVE_LOGIN_DAYS,
                    PlayerFacade.GetStats().CumulativeLoginDays
                },
                {MetricEvents.USER_PROPERTY_CUMULATIVE_PENDENT_ADS, PendingAdsService.GetPendingAdsCount()},
                {MetricEvents.USER_PROPERTY_RANDOMS_PLAYED, PlayerFacade.GetStats().PlayedRandomCount},
                {MetricEvents.USER_PROPERTY_RANDOMS_WON, PlayerFacade.GetStats().WonRandomCount},
                {MetricEvents.USER_PROPERTY_RANDOMS_LOST, PlayerFacade.GetStats().LostRandomCount},
                {MetricEvents.USER_PROPERTY_RANDOMS_QUIT, PlayerFacade.GetStats().QuitRandomCount},
                {MetricEvents.USER_PROPERTY_PERSONAL_MODELS, PlayerFacade.GetStats().PersonalModelsCount},
                {MetricEvents.USER_PROPERTY_PLACED_MODELS,
                    AbstractFacade<BaseFacade>.Instance.GetPlacedModelsCount()},
                {MetricEvents.USER_PROPERTY_EXTRA_PATCHES_BOUGHT,
                    AbstractFacade<BaseFacade>.Instance.GetActiveExtraPatchesCount()},
                {MetricEvents.USER_PROPERTY_IS_LEGACY, PlayerFacade.IsLegacyUser()},
                {MetricEvents.USER_PROPERTY_COLLECTIONS_COMPLETED, PlayerFacade.GetCompletedCollectionsCount()},
                {MetricEvents.USER_PROPERTY_ENVIRONMENT, GameSettings.Profile.ToString().ToLower()}
            };

            // Gender is left out entirely when it is NONE. OnUserProfileUpdated instead always
            // sends it, so there NONE becomes "other".
            if (PlayerFacade.GetProfile().Gender != UserGender.NONE)
                initialProperties.Add(userPropertyKeys.GENDER, GetGenderFrom(PlayerFacade.GetProfile().Gender));

            // The user id is set on the tagger before the property batch that belongs to that user
            // is sent.
            eventTagger.SetUserId(PlayerFacade.GetUserId());
            eventTagger.SetUserProperties(new Properties(initialProperties));
        }

        /// <summary>
        /// The change handlers below all follow one pattern: read the current values from the
        /// facade, build a small dictionary, and send only those keys.
        /// </summary>
        private void OnSpotsChanged()
        {
            var properties = new Dictionary<string, object>
            {
                {MetricEvents.USER_PROPERTY_PLACED_MODELS, BaseFacade.GetPlacedModelsCount()}
            };

            eventTagger.SetUserProperties(new Properties(properties));
        }

        private void OnPatchActivated()
        {
            var properties = new Dictionary<string, object>
            {
                {MetricEvents.USER_PROPERTY_EXTRA_PATCHES_BOUGHT, BaseFacade.GetActiveExtraPatchesCount()}
            };

            eventTagger.SetUserProperties(new Properties(properties));
        }

        /// <summary>
        /// Besides the four random-match counters, this also refreshes the started-collections
        /// count and the collectible-models count.
        /// </summary>
        private void OnPlayedRandomChanged()
        {
            var properties = new Dictionary<string, object>
            {
                {MetricEvents.USER_PROPERTY_RANDOMS_PLAYED, PlayerFacade.GetStats().PlayedRandomCount},
                {MetricEvents.USER_PROPERTY_RANDOMS_WON, PlayerFacade.GetStats().WonRandomCount},
                {MetricEvents.USER_PROPERTY_RANDOMS_LOST, PlayerFacade.GetStats().LostRandomCount},
                {MetricEvents.USER_PROPERTY_RANDOMS_QUIT, PlayerFacade.GetStats().QuitRandomCount},
                {MetricEvents.USER_PROPERTY_COLLECTIONS_STARTED, PlayerFacade.GetStartedCollectionsCount()},
                {MetricEvents.USER_PROPERTY_COLLECTIBLE_MODELS, PlayerFacade.GetCollectibleModelsCount()}
            };

            eventTagger.SetUserProperties(new Properties(properties));
        }

        private void OnCollectionCompleted()
        {
            var properties = new Dictionary<string, object>
            {
                {MetricEvents.USER_PROPERTY_COLLECTIONS_COMPLETED, PlayerFacade.GetCompletedCollectionsCount()}
            };

            eventTagger.SetUserProperties(new Properties(properties));
        }

        /// <summary>
        /// Public, and not attached to any listener in this class. It resends the four profile
        /// fields, including gender mapped through GetGenderFrom.
        /// </summary>
        public void OnUserProfileUpdated()
        {
            var properties = new Dictionary<string, object>
            {
                {userPropertyKeys.USERNAME, PlayerFacade.GetProfile().Name},
                {userPropertyKeys.GENDER, GetGenderFrom(PlayerFacade.GetProfile().Gender)},
                {userPropertyKeys.AGE, PlayerFacade.GetProfile().Age},
                {MetricEvents.USER_PROPERTY_AVATARID, PlayerFacade.GetProfile().AvatarId}
            };

            eventTagger.SetUserProperties(new Properties(properties));
        }

        /// <summary>
        /// An inventory change also refreshes the personal-models count, which is read from player
        /// stats rather than from the inventory facade.
        /// </summary>
        private void OnInventoryChanged()
        {
            var properties = new Dictionary<string, object>
            {
                {MetricEvents.USER_PROPERTY_MODELS_IN_INVENTORY, InventoryFacade.GetHypercubeModels()},
                {MetricEvents.USER_PROPERTY_PERSONAL_MODELS, PlayerFacade.GetStats().PersonalModelsCount}
            };

            eventTagger.SetUserProperties(new Properties(properties));
        }

        /// <summary>
        /// Both balances are sent together, whichever one changed.
        /// </summary>
        private void OnWalletChanged()
        {
            var properties = new Dictionary<string, object>
            {
                {userPropertyKeys.COINS_BALANCE, WalletFacade.GetSoftCurrency()},
                {userPropertyKeys.GEMS_BALANCE, WalletFacade.GetHardCurrency()}
            };

            eventTagger.SetUserProperties(new Properties(properties));
        }

        private void OnXPChanged()
        {
            var properties = new Dictionary<string, object>
            {
                {MetricEvents.USER_PROPERTY_XP, PlayerFacade.GetUserXp()},
                {userPropertyKeys.LEVEL, PlayerFacade.GetUserLevel()}
            };

            eventTagger.SetUserProperties(new Properties(properties));
        }

        private void OnMapChanged()
        {
            var properties = new Dictionary<string, object>
            {
                {MetricEvents.USER_PROPERTY_STAGES_COMPLETED, MapFacade.GetCompletedStagesCount()},
                {MetricEvents.MAX_ISLAND_REACHED, MapFacade.GetMaxIslandReachedIndex()}
            };

            eventTagger.SetUserProperties(new Properties(properties));
        }

        /// <summary>
        /// Only ever sets IS_BUYER to true. Nothing in this class sets it back to false.
        /// </summary>
        private void OnBecameBuyer(object sender, EventArgs args)
        {
            eventTagger.SetUserProperty(userPropertyKeys.IS_BUYER, true);
        }

        private void OnLocalizationChanged(object sender, LanguageChangedEventArgs args)
        {
            eventTagger.SetUserProperty(userPropertyKeys.LANGUAGE_APP, GameLocalizationManager.Instance.UserLanguage);
        }

        /// <summary>
        /// Fires only when the balance is exactly zero. For example, gems going from 5 to 0 send an
        /// out-of-resources event of type "gem". Any later change that leaves the balance at 0
        /// sends another one.
        /// </summary>
        private void OnGemsChanged()
        {
            if (WalletFacade.GetHardCurrency() == 0)
                SendEventOutOfResources("gem");
        }

        private void OnCoinsChanged()
        {
            if (WalletFacade.GetSoftCurrency() == 0)
                SendEventOutOfResources("coin");
        }

        /// <summary>
        /// The payload comes from MetricsDataGenerator and holds the highest island index, both
        /// current balances and the resource type ("gem" or "coin").
        /// </summary>
        private void SendEventOutOfResources(string type)
        {
            var eventData = MetricsDataGenerator.DataForOutOfResources(MapFacade.GetMaxIslandReachedIndex(),
                WalletFacade.GetSoftCurrency(),
                WalletFacade.GetHardCurrency(), type);
            SendEvent(MetricEvents.EVENT_MONT_OUT_OF_RESOURCES, eventData);
        }

        /// <summary>
        /// Sends the three collection counters once collection data is ready. OnPlayerInitialized
        /// registers it with PlayerFacade.
        /// </summary>
        public void OnUserCollectionInitialized(object sender, EventArgs eventArgs)
        {
            var properties = new Dictionary<string, object>
            {
                {MetricEvents.USER_PROPERTY_COLLECTIONS_COMPLETED, PlayerFacade.GetCompletedCollectionsCount()},
                {MetricEvents.USER_PROPERTY_COLLECTIONS_STARTED, PlayerFacade.GetStartedCollectionsCount()},
                {MetricEvents.USER_PROPERTY_COLLECTIBLE_MODELS, PlayerFacade.GetCollectibleModelsCount()}
            };

            eventTagger.SetUserProperties(new Properties(properties));
        }
    }
}
