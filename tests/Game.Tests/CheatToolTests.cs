/*
 * Checks the switch that the AutoBotClosesPopups task sets. The constructor runs the task settings
 * parser to its end in place, so the configured tasks exist before the test executes them.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Settings;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Locks.Checkers;
using Game.Locks.Definitions;
using Game.UI;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    // The cheat switches as the task bots and the cheat locks read them.
    public class CheatToolTests : EngineTest
    {
        public CheatToolTests()
        {
            IEnumerator parse = new TaskSettingsParser("Data/task-config-cheats").Parse();
            while (parse.MoveNext())
            {
            }
        }

        [Fact]
        public void AutoTasksRunOnlyWhileTheScriptHasSwitchedThemOn()
        {
            var manager = MonoBehaviourSingleton<UIManager>.Instance;
            var autoTutorialLock = new CheatUnlockDefinition(true, null, null);
            LockedIslandInfoPopup.Show(3, null);

            // Off: the locked-island popup is still up after a second and the cheat lock stays
            // shut. On: the popup closes within 2 s, and the same switch sets AutoTutorial and
            // opens the lock.
            TaskConfiguredManager.Instance.Execute("AutoBotClosesPopups", new TaskParams<bool>(false));
            Engine.Advance(1f);
            Assert.True(manager.AnyPopupActive);
            Assert.False(new CheatUnlockChecker().Check(autoTutorialLock, null));

            TaskConfiguredManager.Instance.Execute("AutoBotClosesPopups", new TaskParams<bool>(true));
            Assert.True(Engine.RunUntil(() => !manager.AnyPopupActive, 2f));
            Assert.True(CheatTool.Instance.AutoTutorial);
            Assert.True(new CheatUnlockChecker().Check(autoTutorialLock, null));
        }
    }
}
