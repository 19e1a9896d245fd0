/*
 * Shows the "PowerUpUnlockedPopup" for the power-up named in the unlockedPowerup parameter and
 * always waits until that popup closes. The name is parsed into a PowerUpType and looked up in the
 * power-up service. The result is passed in the popup parameters together with the close callback.
 */
using System.Collections;
using System.Collections.Generic;

using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;

using Game.PowerUp.Domain;
using Game.UI.Popups.Gameplay;
using Game.Utils;
using Game.Utils.Collections;

namespace Game.Tasks.Popups {
	public class ShowUnlockPowerUpSubTask : AbstractSubTask{

		public ShowUnlockPowerUpSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) { }

        bool completed;

		public override bool AtOnce(){
			return false;
		}

        public override IEnumerator Update(){
            // Reset on every run so that the loop below waits for this popup's own close and not
            // an earlier one.
            completed = false;
            var unlockedPowerup = GetParameterValue<string>("unlockedPowerup");
            var powerUpType = EnumUtils.Parse<PowerUpType>(unlockedPowerup, true);
            var powerup = GameInstances.PowerUpService.GetPowerUp(powerUpType);
            var parameters = new PowerUpUnlockedPopupParameters() {
                PowerUp = powerup
            };
            parameters.popupClosedCallback = OnPopupClose;
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("PowerUpUnlockedPopup", parameters);
			while (!completed) {
				yield return null;
			}
		}

        void OnPopupClose(UIPopup popup, UIPopupResult result) {
            completed = true;
        }

	}

}
