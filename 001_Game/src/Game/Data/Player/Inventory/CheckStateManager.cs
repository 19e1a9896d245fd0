/*
 * Debug check that the player's state matches what an action should have produced. Callers capture
 * CurrentState before the action, then pass it along with the action's effects or cost. Expected
 * subtracts the cost's amounts from coins and gems and applies the known effect types, and Check
 * compares the result with a fresh snapshot. In debug builds a mismatch shows an error popup
 * listing both states.
 */
using System.Collections.Generic;
using Game.Api.Effects;
using Game.Facades;
using Game.Logic.Gameplay.GameRules;
using Game.Trades;
using Game.UI;
using UnityEngine;

namespace Game.Data.Player.Inventory
{
    public class CheckStateManager
    {
        private static CheckStateManager instance;

        public static CheckStateManager Instance
        {
            get { return instance ?? (instance = new CheckStateManager()); }
        }

        public static CheckingState CurrentState
        {
            // Each read builds a new CheckingState, so a "before" value must be read before the
            // action runs.
            get { return new CheckingState(); }
        }

        public void CheckEffects(CheckingState before, List<IEffect> effects)
        {
            Check(Expected(before, effects, null));
        }

        public void CheckActivateStage(CheckingState before, string stageId)
        {
            // Stage activation is checked against the stage's cost only; no effects are expected.
            Check(Expected(before, null, AbstractFacade<MapFacade>.Instance.GetStage(stageId).Cost));
        }

        public void CheckCompleteStage(CheckingState before, List<IEffect> effects, string stageId)
        {
            // The stage id is unused here; only the effects decide the expected state.
            Check(Expected(before, effects, null));
        }

        public void CheckExtendChallengeTime(CheckingState before, TimeExtension extension)
        {
            Check(Expected(before, null, extension.Cost));
        }

        private static CheckingState Expected(CheckingState before, List<IEffect> effects, Cost cost)
        {
            // Example: 100 coins before, a cost whose GetScAmount is 30, and an AddSoftCurrency of
            // 50 give 120 expected coins.
            var expected = new CheckingState
            {
                coins = before.coins - CostHelper.GetScAmount(cost),
                gems = before.gems - CostHelper.GetHcAmount(cost),
                xp = before.xp,
                inventoryCount = before.inventoryCount
            };
            // Null effects leave only the cost in play.
            foreach (var effect in effects ?? new List<IEffect>())
            {
                if (effect is AddSoftCurrency) expected.coins += ((AddSoftCurrency) effect).Quantity;
                if (effect is RemoveSoftCurrency) expected.coins -= ((RemoveSoftCurrency) effect).Quantity;
                if (effect is AddHardCurrency) expected.gems += ((AddHardCurrency) effect).Quantity;
                if (effect is RemoveHardCurrency) expected.gems -= ((RemoveHardCurrency) effect).Quantity;
                // AddModel raises the count by its model's quantity; no effect type here lowers
                // it.
                if (effect is AddModel) expected.inventoryCount += ((AddModel) effect).Model.Quantity;
                // SetLevel replaces xp rather than adding to it, so the last SetLevel in the list
                // wins.
                if (effect is SetLevel) expected.xp = ((SetLevel) effect).Xp;
            }
            return expected;
        }

        private static void Check(CheckingState expected)
        {
            var current = CurrentState;
            // Outside debug builds this returns without comparing, so no popup can appear.
            if (!Debug.isDebugBuild || (current.coins == expected.coins && current.gems == expected.gems &&
                                        current.xp == expected.xp && current.inventoryCount == expected.inventoryCount))
                return;
            MessagePopup.Show("ERROR", "CHECK_STATE_FAIL", new Dictionary<string, object>
            {
                { "current", Describe(current) },
                { "expected", Describe(expected) }
            });
        }

        private static string Describe(CheckingState state)
        {
            return string.Format("coins {0}, gems {1}, xp {2}, models {3}", state.coins, state.gems, state.xp, state.inventoryCount);
        }
    }
}
