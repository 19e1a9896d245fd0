/*
 * Looks up every UI group with the given name on the screen that is visible now. It passes as soon
 * as one of them has the requested visibility. No groups, or a null result, gives false.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Facades;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
    public class UIGroupUnlockChecker : UnlockChecker<UIGroupUnlockDefinition>
    {
        protected override bool CheckCondition(UIGroupUnlockDefinition definition, IOperationContext context)
        {
            var screen = MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen();
            var groups = screen.GetGroups(definition.GroupName);
            if (groups != null)
            {
                // With Visible false and groups shown, hidden: the second group matches, so the
                // check passes even though another group is shown.
                foreach (var group in groups)
                {
                    if (group.IsVisible() == definition.Visible)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
