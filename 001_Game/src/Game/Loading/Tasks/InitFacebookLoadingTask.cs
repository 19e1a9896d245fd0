using System.Collections;
using Garvotor.Game.Social.Facebook;
using Game.Facades;
using Game.Settings;
using Game.Utils;

namespace Game.Loading.Tasks
{
    /// <summary>
    /// Starts Facebook initialization and finishes after one frame without waiting for the init
    /// callback. When init completes and the facebookLogin feature is on, the callback attempts a
    /// re-login. If the player is still not logged in, it logs in only when the local property
    /// facebook.autoLogin exists and is true.
    /// </summary>
    public class InitFacebookLoadingTask : LoadingTask
    {
        public InitFacebookLoadingTask(float weight = DefaultWeight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            FacebookService.Init(OnInitComplete);

            yield return null;
        }

        private void OnInitComplete()
        {
            if (!FeatureService.Instance.IsFeatureEnable("facebookLogin"))
                return;

            FacebookService.ReLogIn();
            if (!FacebookService.IsLoggedIn())
            {
                // The null check comes first, so a missing property means no automatic login.
                if (LocalProperties.GetBool("facebook.autoLogin") != null &&
                    LocalProperties.GetBool("facebook.autoLogin").Value)
                    FacebookService.LogIn(null, null);
            }
        }
    }
}
