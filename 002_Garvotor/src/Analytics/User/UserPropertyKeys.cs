/*
 * Default key set mapping each property to a lowercase snake_case string, for example IS_PRO to
 * is_pro.
 */
namespace Garvotor.Analytics.User
{
    public class UserPropertyKeys : IUserPropertyKeys
    {
        /// <summary>
        /// Private, so instances come only from New, which returns a new object on each call, typed
        /// as the interface.
        /// </summary>
        private UserPropertyKeys()
        {
        }

        public static IUserPropertyKeys New()
        {
            return new UserPropertyKeys();
        }

        /// <summary>
        /// These strings are the keys callers store values under; after changing one, values
        /// written under the old text are no longer found by it.
        /// </summary>
        public string USERNAME => "username";
        public string AGE => "age";
        public string GENDER => "gender";
        public string EMAIL => "email";
        public string IS_SOCIAL => "is_social";
        public string JOIN_DATE => "join_date";
        public string DAYS_SINCE_JOIN => "days_since_join";
        public string DAYS_SINCE_INSTALL => "days_since_install";
        public string REGISTRATION_TYPE => "registration_type";
        public string APPSFLYER_MEDIA_SOURCE => "appsflyer_media_source";
        public string IS_PRO => "is_pro";
        public string AB_TEST_GROUP => "ab_test_group";
        public string TAGS => "tags";
        public string MOD_1000 => "mod_1000";
        public string COINS_BALANCE => "coins_balance";
        public string GEMS_BALANCE => "gems_balance";
        public string TUTORIAL_FINISHED => "tutorial_finished";
        public string LEVEL => "level";
        public string IS_BUYER => "is_buyer";
        public string LANGUAGE_DEVICE => "language_device";
        public string LANGUAGE_APP => "language_app";
    }
}
