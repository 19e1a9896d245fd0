/*
 * Passes when any popup the UI manager reports as active has a name exactly equal to the
 * definition's popup name; the comparison is case-sensitive.
 */
using System.Linq;
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
    public class OpenPopupUnlockChecker : UnlockChecker<OpenPopupUnlockDefinition>
    {
        protected override bool CheckCondition(OpenPopupUnlockDefinition definition, IOperationContext context)
        {
            var activePopups = MonoBehaviourSingleton<UIManager>.Instance.GetActivePopups();
            return (activePopups.FirstOrDefault(popup => popup.name == definition.PopupName) != null);
        }
    }
}
