/*
 * For a player who has not signed up, and only when the local property allowPlayerPresets is true,
 * this shows the player presets popup immediately and holds loading until it closes. The close
 * callback sets _completed whatever the popup's result, and the loop polls that flag once per
 * frame.
 */
using System.Collections;
using Garvotor.UI;
using Garvotor.Utils;
using Game.PlayerData;
using Game.Settings;

namespace Game.Loading.Tasks
{
    public class ShowPlayerPresetsLoadingTask : LoadingTask
    {
        public ShowPlayerPresetsLoadingTask() : base(DefaultWeight)
        {
        }

        protected override IEnumerator Update()
        {
            if (!Player.Instance.IsSignedUp() && IsAllowPlayerPresets())
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(
                    "PlayerPresetsPopup",
                    OnClose, UIPopupShowMode.SHOW_IMMEDIATELY
                );

                while (!_completed)
                    yield return null;
            }
        }

        private bool IsAllowPlayerPresets()
        {
            var allowPlayerPresets = LocalProperties.GetBool("allowPlayerPresets");
            // A missing property counts as false, so the popup stays hidden by default.
            return allowPlayerPresets.HasValue ? allowPlayerPresets.Value : false;
        }

        private void OnClose(Garvotor.UI.UIPopup popup, UIPopupResult result)
        {
            _completed = true;
        }

        private bool _completed;
    }
}
