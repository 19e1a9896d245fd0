using Garvotor.Game.UI.Popups.NoMoreHypercubesPopup;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Facades;
using Game.Logic;
using Game.Utils;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Screens.MainScreen.map.Hypercube
{
    public class HypercubeView : MonoBehaviour
    {
        private void OnEnable()
        {
            if (!AbstractFacade<PlayerFacade>.Instance.RandomChallengeAvailable())
            {
                GameInstances.commandsManager.GetRandomChallenge(null, null);
            }
        }

        public void OnHypercubeClicked()
        {
            var hypercubeService = GameInstances.hypercubeService;
            if (hypercubeService.Get().Tries <= 0)
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(NoMoreHypercubesPopup.POPUP_NAME);
                return;
            }
            if (AbstractFacade<PlayerFacade>.Instance.RandomChallengeAvailable())
            {
                hypercubeService.StartChallenge();
            }
            new ChallengeNavigationService().PlayRandomLevel(() => { }, GameState.Home);
        }
    }
}
