/*
 * Holds the string names that the analytics layer sends: snake_case user property keys, and event
 * names written as "Category - Action". AnalyticsManager uses the property keys as dictionary keys
 * in its SetUserProperties batches, and the event names as the eventName argument of SendEvent.
 * Every entry is a public static field, not a const or readonly, so code anywhere can reassign any
 * of them at runtime. The value string, not the field name, is what reaches the taggers, so
 * changing a value changes the name every tagger records from then on.
 */
namespace Game.Metrics
{
    /// <summary>
    /// A plain class used only as a holder for static fields. It has no instance members.
    /// </summary>
    public class MetricEvents
    {
        /// <summary>
        /// User property keys. AnalyticsManager sends these alongside the keys from its
        /// IUserPropertyKeys instance.
        /// </summary>
        public static string USER_PROPERTY_AVATARID = "avatar_id";
        /// <summary>
        /// USER_PROPERTY_PLATFORM and USER_PROPERTY_VERSION are sent by SetInitialProperties before
        /// any player exists. The other keys in this group wait for player initialization.
        /// </summary>
        public static string USER_PROPERTY_PLATFORM = "platform";
        /// <summary>
        /// Sent as a property in the same batch whose user id is also set through SetUserId.
        /// </summary>
        public static string USER_PROPERTY_ID = "user_id";
        public static string USER_PROPERTY_XP = "xp";
        public static string USER_PROPERTY_MODELS_IN_INVENTORY = "models_in_inventory";
        public static string USER_PROPERTY_STAGES_COMPLETED = "stages_completed";
        public static string USER_PROPERTY_VERSION = "build_version";
        /// <summary>
        /// Used as a user property in AnalyticsManager even though it lacks the USER_PROPERTY_
        /// prefix. It is refreshed on map changes.
        /// </summary>
        public static string MAX_ISLAND_REACHED = "max_island_reached";
        public static string USER_PROPERTY_CUMULATIVE_LOGIN_DAYS = "cumulative_days";
        /// <summary>
        /// The value string is spelled differently from the field name. The value is what the
        /// taggers record.
        /// </summary>
        public static string USER_PROPERTY_CUMULATIVE_PENDENT_ADS = "cumulative_pendet_ads";
        /// <summary>
        /// These four counters are resent together by OnPlayedRandomChanged.
        /// </summary>
        public static string USER_PROPERTY_RANDOMS_PLAYED = "randoms_played";
        public static string USER_PROPERTY_RANDOMS_WON = "randoms_won";
        public static string USER_PROPERTY_RANDOMS_LOST = "randoms_lost";
        public static string USER_PROPERTY_RANDOMS_QUIT = "randoms_quit";
        public static string USER_PROPERTY_PERSONAL_MODELS = "personal_models";
        public static string USER_PROPERTY_PLACED_MODELS = "placed_models";
        public static string USER_PROPERTY_EXTRA_PATCHES_BOUGHT = "extra_patches_bought";
        public static string USER_PROPERTY_IS_LEGACY = "is_legacy";
        public static string USER_PROPERTY_SOCIAL_NETWORK = "social_network";

        /// <summary>
        /// Collection keys. They are sent on collection initialization and collection completion,
        /// and the last two are also sent on random-match changes.
        /// </summary>
        public static string USER_PROPERTY_COLLECTIONS_COMPLETED = "collections_completed";
        public static string USER_PROPERTY_COLLECTIONS_STARTED = "collections_started";
        public static string USER_PROPERTY_COLLECTIBLE_MODELS = "collectible_models";

        /// <summary>
        /// Receives the lowercased name of GameSettings.Profile.
        /// </summary>
        public static string USER_PROPERTY_ENVIRONMENT = "environment";

        /// <summary>
        /// Navigation events, one for each screen view or navigation action.
        /// </summary>
        public static string EVENT_NAV_ETER_SPLASH = "Navigation - Eter Splash";
        public static string EVENT_NAV_GAME_SPLASH = "Navigation - Game Splash";
        public static string EVENT_NAV_VIEW_HOME = "Navigation - View Home";
        public static string EVENT_NAV_VIEW_MAP = "Navigation - View Map";
        public static string EVENT_NAV_VIEW_BASE = "Navigation - View Base";
        public static string EVENT_NAV_VIEW_INVENTORY = "Navigation - View Models Inventory";
        public static string EVENT_NAV_VIEW_SHOP_INVENTORY = "Navigation - View Shop Inventory";
        public static string EVENT_NAV_VIEW_SHOP = "Navigation - View Shop";
        public static string EVENT_NAV_VIEW_NEWSFEEDS = "Navigation - View Newsfeeds";
        public static string EVENT_NAV_VIEW_SETTINGS = "Navigation - View Settings";
        public static string EVENT_NAV_VIEW_COLLECTION = "Navigation - View Collection";
        public static string EVENT_NAV_LOCAL_NOTI_SHOWN = "Navigation - Local Notification Shown";
        public static string EVENT_NAV_OPEN_GAME = "Navigation - Open Game";
        public static string EVENT_NAV_TIME_TO_START_APPLICATION = "Navigation - Main Loading Time";
        public static string EVENT_NAV_PAGINATION_ERROR = "Navigation - Pagination Error";
        public static string EVENT_NAV_VIEW_DAILY_REWARD = "Navigation - Show daily reward";
        public static string EVENT_NAV_COLLECT_DAILY_REWARD = "Navigation - Collect daily reward";

        /// <summary>
        /// Gameplay events. Several entries outside this block also carry the "Gameplay - " prefix
        /// in their value.
        /// </summary>
        public static string EVENT_GP_BUY_LEVEL = "Gameplay - Buy Level";
        public static string EVENT_GP_START_BUILD = "Gameplay - Start Building";
        public static string EVENT_GP_FAILED_BUILD = "Gameplay - Failed Building";
        public static string EVENT_GP_EXTEND_TIME = "Gameplay - Extend Time";
        public static string EVENT_GP_FINISH_BUILD = "Gameplay - Finish Building";
        public static string EVENT_GP_SHOW_DIALOG = "Gameplay - Show Dialog";
        public static string EVENT_GP_ISLAND_COMPLETED = "Gameplay - Island completed";
        public static string EVENT_GP_USE_POWERUP = "Gameplay - Use Powerup";
        public static string EVENT_FIRST_HYPERCUBE = "Gameplay - First Hypercube";
        public static string EVENT_ADD_MISSPLACED_VOXEL = "Gameplay - Missplaced Voxel";
        public static string EVENT_ERASED_VOXEL = "Gameplay - Erased Voxel";
        public static string EVENT_MODEL_LIKENESS = "Gameplay - Model Likeness";
        public static string EVENT_GP_RANKING = "Gameplay - Ranking";
        public static string EVENT_GP_HYPERCUBE = "Gameplay - Hypercube";

        /// <summary>
        /// Events for actions in the player's base, such as placing, removing and collecting models
        /// and buying extra patches.
        /// </summary>
        public static string EVENT_BB_PLACE_MODEL = "Base - Place Model";
        public static string EVENT_BB_REPLACE_MODEL = "Base - Replace Model";
        public static string EVENT_BB_REMOVE_MODEL = "Base - Remove Model";
        public static string EVENT_BB_COLLECT_SPOT = "Base - Collect";
        public static string EVENT_BB_BUY_EXTRA_PATCH = "Base - Buy Extra Patch";
        public static string EVENT_BB_TIME_SKIPPER_REQUEST = "Base - Time Skipper Request";
        public static string EVENT_BB_TIME_SKIPPER_WATCHED = "Base - Time Skipper Watched";
        public static string EVENT_BB_ALL_SPOTS_COLLECTED = "Base - Collect All";

        /// <summary>
        /// Conversion events around showing registration and registering a user.
        /// </summary>
        public static string EVENT_CONV_SHOW_REG = "Conversion - Show Registration";
        public static string EVENT_CONV_USER_REG = "Conversion - User Registered";

        /// <summary>
        /// Events from the models inventory, including selling, deleting and sharing models.
        /// </summary>
        public static string EVENT_INV_SELECT_MODEL = "Models Inventory - Select Model";
        public static string EVENT_INV_SELL_MODEL = "Models Inventory - Sell Model";
        public static string EVENT_INV_PERSONAL_MODEL_REMOVED = "Models Inventory - Delete Model";
        public static string EVENT_FIRST_MODEL_SOLD = "Models Inventory - First Model Sold";

        public static string EVENT_MODEL_INVENTORY_COLLECTIBLE = "Models Inventory - Collectible Model";

        /// <summary>
        /// Shop events, covering purchase intent, purchase and first purchase.
        /// </summary>
        public static string EVENT_SH_BUY_ITEM_INTENT = "Shop - Buy Item Intent";
        public static string EVENT_SH_BUY_ITEM = "Shop - Buy Item";
        public static string EVENT_SH_FIRST_PURCHASE = "Shop - First Purchase";

        /// <summary>
        /// Monetization and ads events. The field prefix does not always match the category in the
        /// value.
        /// </summary>
        public static string EVENT_MONT_COIN_SPENT = "Monetization - Coin Spent";
        /// <summary>
        /// Sent by AnalyticsManager when the coin or gem balance drops to exactly zero.
        /// </summary>
        public static string EVENT_MONT_OUT_OF_RESOURCES = "Monetization - Out of Resources";
        /// <summary>
        /// Despite its MONT prefix, this value is filed under "Gameplay - ".
        /// </summary>
        public static string EVENT_MONT_BUY_POWERUP = "Gameplay - Buy Powerup";
        public static string EVENT_OFFERED_VIDEO_REWARD = "Ads - Offered Video Ad";
        public static string EVENT_ACCEPTED_VIDEO_REWARD = "Ads - Accepted Video Ad";
        public static string EVENT_WATCHED_VIDEO_REWARD = "Ads - Watched Video Ad";
        public static string EVENT_PENDING_VIDEO_REWARD = "Ads - Pending Video Ad";
        public static string EVENT_FAILED_PENDING_AD = "Ads - Failed Pending Ad";

        /// <summary>
        /// Events reporting whether a banner or an interstitial was shown or was not ready.
        /// </summary>
        public static string EVENT_MON_BANNER = "Mon - Banner shown";
        public static string EVENT_MON_BANNER_NOT_READY = "Mon - Banner not ready";
        public static string EVENT_MON_INTERSTITITAL = "Mon - Interstitial shown";
        public static string EVENT_MON_INTERSTITIAL_NOT_READY = "Mon - Interstitial not ready";

        /// <summary>
        /// Free Mode events: start, finish and failed save.
        /// </summary>
        public static string EVENT_FREEMODE_START = "Free Mode - Start FreeMode";
        public static string EVENT_FREEMODE_FINISH = "Free Mode - Finish FreeMode";
        public static string EVENT_FREEMODE_CANT_SAVE = "Free Mode - Fail Save";

        /// <summary>
        /// Events whose values use the "Local - " category.
        /// </summary>
        public static string EVENT_LOCAL_SOFT = "Local - Coins";
        public static string EVENT_LOCAL_HARD = "Local - Gems";
        public static string EVENT_LOCAL_PLACE = "Local - Place";
        public static string EVENT_LOCAL_HYPERCUBE = "Local - Hypercube";
        public static string EVENT_LOCAL_DAILY_REWARD_READY = "Local - Daily Reward Ready";
        public static string EVENT_LOCAL_PERIODIC_REWARD_READY = "Local - Periodic Reward Ready";
        public static string EVENT_LOCAL_HYPERCUBE_READY = "Local - Hypercube Ready";
        public static string EVENT_HYPERCUBE_WAS_FULL = "Local - Hypercubes Was Full";
        public static string EVENT_FIRST_HYPERCUBE_READY = "Local - First Hypercube Ready";
        /// <summary>
        /// Grouped with the Local events, but its value uses the "Gameplay - " category.
        /// </summary>
        public static string EVENT_NO_MORE_HYPERCUBE = "Gameplay - No Hypercubes left";

        /// <summary>
        /// The only event value here without a "Category - " prefix.
        /// </summary>
        public static string EVENT_RELOAD_ERROR = "Reload Error";

        /// <summary>
        /// Events for the consent screen being shown, accepted or having its terms opened. The
        /// field names carry no EVENT_ prefix.
        /// </summary>
        public static string GDPR_SHOWN = "GDPR - Shown";
        public static string GDPR_TERMS_ACCEPTED = "GDPR - Accepted";
        public static string GDPR_TERMS_OPENED = "GDPR - Terms opened";

        /// <summary>
        /// Listed separately, but its value shares the "Models Inventory - " category with the
        /// inventory events above.
        /// </summary>
        public static string EVENT_SHARED_MODEL = "Models Inventory - Shared Model";
    }
}
