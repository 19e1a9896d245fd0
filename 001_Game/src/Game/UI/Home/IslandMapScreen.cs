/*
 * Screen that, on init, records which island it shows and spawns the main HUD prefab inside
 * MainHudContainer.
 */
using Garvotor.UI;
using Garvotor.Utils.Assets;
using Game.UI.Screens.MainScreen.map.matchingView;
using UnityEngine;

namespace Game.UI.Home
{
    public class IslandMapScreen : UIScreen
    {
        public const string SCREEN_NAME = "IslandMapScreen";

        public Transform MainHudContainer;

        public string IslandId { get; private set; }
        public MainHUD MainHud { get; private set; }

        protected override void OnInit(UIBaseParameters parameters)
        {
            // Parameters of another type, or null, leave IslandId null instead of throwing.
            var islandParameters = parameters as IslandMapScreenParamenters;
            IslandId = islandParameters != null ? islandParameters.IslandId : null;
            MainHud = Instantiate(AssetsManager.LoadPrefab("Prefabs/Common/MainHUD"), MainHudContainer).GetComponent<MainHUD>();
            // Base init runs last, so IslandId and MainHud are already set when it runs.
            base.OnInit(parameters);
        }
    }
}
