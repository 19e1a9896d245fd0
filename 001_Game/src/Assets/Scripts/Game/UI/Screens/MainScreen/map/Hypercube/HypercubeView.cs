using Garvotor.Game.UI.Popups.NoMoreHypercubesPopup;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Logic;
using Game.Utils;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Screens.MainScreen.map.Hypercube
{
    public class HypercubeView : MonoBehaviour
    {
        public void OnHypercubeClicked()
        {
            var hypercubeService = GameInstances.hypercubeService;
            if (hypercubeService.Get().Tries <= 0)
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(NoMoreHypercubesPopup.POPUP_NAME);
                return;
            }
            hypercubeService.StartChallenge();
            new ChallengeNavigationService().PlayRandomLevel(() => { }, GameState.Home);
        }
    }
}
