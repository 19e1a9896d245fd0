/*
 * Cheat panel group "Shop" that grants currency. ShowButtons hides the "Main" group and adds six
 * buttons, and RemoveButtons removes this group and shows "Main" again. Each button calls AddFunds
 * with a fixed amount, using "sc" for the coin buttons and "hc" for the gem buttons.
 */
using Game.GameData;
using Game.Utils;
using System;

    public class ShopPopupHelper : CheatHelper
    {
        private const String CHEAT_GROUP = "Shop";

        protected override string Group
        {
            get { return CHEAT_GROUP; }
        }

        public void ShowButtons()
        {
            cheatUI.HideGroup("Main");
            AddCheatButtons();
        }

        public void RemoveButtons()
        {
            cheatUI.RemoveGroup(this.Group);
            cheatUI.ShowGroup("Main");
        }

        protected override void AddCheatButtons()
        {
            AddButton("Coins x10", () => OnCoins(10), Group);
            AddButton("Coins x1.000", () => OnCoins(1000), Group);
            AddButton("Coins x100.000", () => OnCoins(100000), Group);
            AddButton("Gems x10", () => OnGems(10), Group);
            AddButton("Gems x1.000", () => OnGems(1000), Group);
            AddButton("Gems x100.000", () => OnGems(100000), Group);
        }

        private void OnCoins(int quantity)
        {
            GameInstances.commandsManager.AddFunds("sc", quantity, null, null, null);
        }

        private void OnGems(int quantity)
        {
            GameInstances.commandsManager.AddFunds("hc", quantity, null, null, null);
        }
    }
