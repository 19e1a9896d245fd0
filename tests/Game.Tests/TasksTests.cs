/*
 * Tests a script-configured task system and its triggers and locks. The constructor swaps the
 * engine's log handler for one that copies errors and exceptions into `errors`, then parses the
 * task config; Dispose puts the original handler back. Tests start tasks by name with parameters,
 * advance frames with Engine.Step and check object names, task states, end callbacks and the
 * manager's running list. Other tests cover resource scopes, parse errors with line numbers,
 * trigger configs whose completion counts persist, and nested lock conditions. Run drains a
 * parser's enumerator at once, since parsing only happens while it is enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Locks;
using Garvotor.Locks.Definitions;
using Garvotor.TaskTriggers;
using Garvotor.TaskTriggers.Settings.Parsers;
using Garvotor.Tasks;
using Garvotor.Tasks.Parse;
using Garvotor.Tasks.Settings;
using Garvotor.Tasks.Subtasks.Misc;
using Garvotor.Utils;
using Game.Locks.Definitions;
using Game.Locks.Parsers;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class TasksTests : EngineTest
    {
        /// <summary>
        /// Filled by ErrorCollector; several tests assert it is empty to show nothing logged an
        /// error.
        /// </summary>
        private readonly List<string> errors = new List<string>();
        private readonly ILogHandler consoleLog;

        public TasksTests()
        {
            // The current handler must be saved before it is replaced, or Dispose could not
            // restore it.
            consoleLog = Debug.unityLogger.logHandler;
            Debug.unityLogger.logHandler = new ErrorCollector(errors);
            // Parses the task config for every test; any errors it logs already land in `errors`.
            Run(new TaskSettingsParser("Data/task-config").Parse());
        }

        public override void Dispose()
        {
            Debug.unityLogger.logHandler = consoleLog;
            base.Dispose();
        }

        private static TaskConfiguredManager Tasks => TaskConfiguredManager.Instance;

        /// <summary>
        /// Drives an enumerator to its end within one call, without waiting for frames; the values
        /// it yields are ignored.
        /// </summary>
        private static void Run(IEnumerator steps)
        {
            while (steps.MoveNext())
            {
            }
        }

        // The game's own task scripts parse, and every task its gameplay runs by name is there (a missing one only logs and ends).
        [Fact]
        public void GamesTaskConfigDefinesEveryTaskTheGameplayRuns()
        {
            // Points resource loading at the Resources folder beside the test binaries before
            // parsing the config again.
            Engine.ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
            Run(new TaskSettingsParser("Data/task-config").Parse());

            // No logged errors means every script in the config parsed.
            Assert.Empty(errors);
            // Each name the gameplay runs must be defined; a missing one would otherwise only log
            // and end when run.
            foreach (var task in new[] { "ButtonPressed", "SetInputEnabled", "CollectAllFx", "RandomPreChallenge", "GameplayPreChallenge",
                "PlaceVoxel", "PlaceVoxelWrong", "PlaceExploitVoxel", "PlaceBurstVoxel", "TimeAlert", "FinishChallengeWon", "ShakeCamera", "ChangePlatform",
                "GameModePreChallenge", "LeakVoxel", "ForceVoxelWrong", "BeginRushMode", "FinishRushMode", "RandomRewardAnimation",
                "MapPostChallenge", "ShowActivatedIsland", "LevelUp", "ButtonRandomPressed",
                "WaitFirstModelsFinishedNewFlow", "FirstStageFinish", "SecondStageFinish", "FreeModePreChallenge", "AutoWinChallenge",
                "AutoTutorialIslandUnlocked" })
                Assert.True(Tasks.HasTask(task), task);
        }

        [Fact]
        public void ConfiguredTaskRunsItsSubtasksInOrderAndSucceeds()
        {
            var target = new GameObject("target");
            var ended = new List<TaskState>();

            var status = Tasks.Execute("RenameInOrder", new TaskParams<GameObject>(target));
            status.AddEndCallback(task => ended.Add(task.GetStatus().State));

            // The first subtask runs inside Execute, so the name changes before any frame is
            // stepped.
            Assert.Equal("first", target.name);
            Assert.True(status.Running);
            // After one step the name is unchanged; after the second it becomes "on time", so a
            // wait of about one frame sits between the renames.
            Engine.Step();
            Assert.Equal("first", target.name);
            Engine.Step();
            Assert.Equal("on time", target.name);
            Assert.True(status.Succeeded);
            // An end callback added after Execute still fires, once, with the final state.
            Assert.Equal(new[] {TaskState.Succeeded}, ended);
            Assert.Empty(MonoBehaviourSingleton<TaskManager>.Instance.Running);

            // Parameters can also come from an anonymous object; with late = true the same task
            // ends by naming the target "late" after two steps.
            var late = Tasks.Execute("RenameInOrder", new {target, late = true});
            Engine.Step(2);
            Assert.True(late.Succeeded);
            Assert.Equal("late", target.name);
            Assert.Empty(errors);
        }

        [Fact]
        public void SubtaskOutputFeedsTheNextSubtaskThroughATaskParameter()
        {
            var root = new GameObject("root");
            var hand = new GameObject("hand");
            hand.transform.SetParent(root.transform);

            var status = Tasks.Execute("FindChild", new {root});

            Assert.True(status.Succeeded);
            Assert.Equal("found", hand.name);
            // The child found by one subtask is stored under the "found" parameter, which the next
            // subtask used for the rename and the status still exposes.
            Assert.Same(hand.transform, status.Parameters.GetParameterValue<Transform>("found"));
        }

        [Fact]
        public void ConcurrentBranchesRunSideBySideAndTheGroupEndsWithTheLongest()
        {
            var slow = new GameObject("slow");
            var fast = new GameObject("fast");

            // After one step only the fast branch has finished; two more steps finish the slow
            // one, and only then does the group succeed.
            var status = Tasks.Execute("RaceTwoBranches", new {slow, fast});
            Engine.Step();
            Assert.Equal("fast done", fast.name);
            Assert.Equal("slow", slow.name);
            Assert.True(status.Running);

            Engine.Step(2);
            Assert.Equal("slow done", slow.name);
            Assert.True(status.Succeeded);
        }

        [Fact]
        public void TaskWaitsForItsTriggerAndACancelledTaskRunsNoFurther()
        {
            var target = new GameObject("target");
            var flag = new FlagTrigger();
            var status = Tasks.Execute("WaitForFlag", new {target, flag});
            // Three steps with the flag unset leave the task waiting; one step after setting it,
            // the task renames the target and succeeds.
            Engine.Step(3);
            Assert.True(status.Running);
            flag.Flag = true;
            Engine.Step();
            Assert.Equal("flagged", target.name);
            Assert.True(status.Succeeded);

            target.name = "target";
            var cancelled = new List<ITask>();
            var second = Tasks.Execute("WaitForFlag", new {target, flag = new FlagTrigger()});
            second.AddEndCallback(cancelled.Add);
            Engine.Step();
            // Cancelled after one step; the three later steps must not rename the target, and the
            // end callback fires only once.
            second.Cancel();
            Engine.Step(3);

            Assert.True(second.Cancelled);
            Assert.True(second.Completed);
            Assert.Single(cancelled);
            Assert.Equal("target", target.name);
            Assert.Empty(MonoBehaviourSingleton<TaskManager>.Instance.Running);
        }

        [Fact]
        public void FailingTasksReportTheirErrorAndStop()
        {
            // An unknown task name yields a completed, failed status instead of an exception.
            var unknown = Tasks.Execute("NoSuchTask");
            Assert.True(unknown.Failed);
            Assert.True(unknown.Completed);

            // Without the required target parameter the task fails, and its error message names
            // that parameter.
            var missing = Tasks.Execute("RenameInOrder", new {late = true});
            Assert.True(missing.Failed);
            Assert.Contains("target", missing.ErrorMsg);

            var target = new GameObject("target");
            var broken = Tasks.Execute("BreakOnSecondFrame", new TaskParams<GameObject>(target));
            // After three steps the task has failed, the target kept its name, and the logged
            // error names the task and contains "active".
            Engine.Step(3);
            Assert.True(broken.Failed);
            Assert.Empty(MonoBehaviourSingleton<TaskManager>.Instance.Running);
            Assert.Equal("target", target.name);
            Assert.Contains(errors, e => e.Contains("BreakOnSecondFrame") && e.Contains("active"));
        }

        // A task that holds the "ui" resource until it is cancelled.
        private class UiTask : AbstractTask
        {
            /// <summary>
            /// Require("ui") claims a resource, so two of these can't run at once; Update never
            /// ends, so only Cancel ends one.
            /// </summary>
            public UiTask(string id)
            {
                Id = id;
                Require("ui");
            }

            public override IEnumerator Update()
            {
                while (true) yield return null;
            }
        }

        // Clearing a scope cancels its running task, whose resource goes to one queued task only, and drops its queued tasks.
        [Fact]
        public void ClearingAScopeHandsItsResourceToOneQueuedTaskAndDropsTheScopesQueuedTasks()
        {
            var manager = MonoBehaviourSingleton<TaskManager>.Instance;
            // "popup" runs and holds "ui"; the next three wait in the queue, and the first and
            // last of them belong to scope "map".
            manager.Execute(new UiTask("popup"), "map");
            manager.Execute(new UiTask("next"));
            manager.Execute(new UiTask("last"));
            manager.Execute(new UiTask("map's queued"), "map");

            // Clearing "map" cancels "popup", drops "map's queued", and hands "ui" to "next" while
            // "last" keeps waiting.
            manager.ClearAllScopeTasks("map");
            Assert.Equal(new object[] { "next" }, manager.Running.ConvertAll(t => t.Id));

            manager.Running[0].Cancel();
            Assert.Equal(new object[] { "last" }, manager.Running.ConvertAll(t => t.Id));
            manager.Running[0].Cancel();
            Assert.Empty(manager.Running);
        }

        [Fact]
        public void ScriptErrorsNameTheLine()
        {
            var text = "typedef Garvotor.Tasks.Subtasks.Misc.WaitFramesSubTask WaitFrames;\n" +
                       "task Broken {\n    group consecutive {\n        WaitFrames(frames 2);\n    }\n}\n";

            var error = Assert.Throws<TaskParseException>(() => new TaskReader(text, "broken").Parse());
            Assert.Equal(4, error.Line);
            Assert.Contains("':' separator was expected", error.Message);

            // A typedef naming a class that doesn't exist also fails the parse.
            Assert.Throws<TaskParseException>(() => new TaskReader("typedef NoSuchClass Alias;", "broken").Parse());
        }

        [Fact]
        public void TriggerFiresItsTaskOnceAndCountsItWhenTheTaskSucceeds()
        {
            Run(new TaskTriggersSettingsParser<GameLockDto>("Data/task-triggers-config").Parse());
            var service = TaskTriggersService.Instance;
            var manager = MonoBehaviourSingleton<TaskTriggersManager>.Instance;
            var taskManager = MonoBehaviourSingleton<TaskManager>.Instance;

            // While the service is paused, checking triggers starts nothing.
            service.Pause();
            manager.CheckTriggers();
            Assert.Empty(taskManager.Running);

            // Init checks triggers at once and starts "Intro"; a further check while it runs
            // doesn't start it again.
            service.Init();
            Assert.Equal(new object[] {"Intro"}, taskManager.Running.ConvertAll(t => t.Id));
            manager.CheckTriggers();
            Assert.Single(taskManager.Running);
            // The count stays at zero until the task succeeds.
            Assert.Equal(0, service.GetTaskTriggersTimesCompleted("intro"));

            // Two steps finish "Intro"; the count becomes 1 and is also stored under the
            // PlayerPrefs key "taskTrigger-intro".
            Engine.Step(2);
            Assert.Empty(taskManager.Running);
            Assert.Equal(1, service.GetTaskTriggersTimesCompleted("intro"));
            Assert.Equal(1, PlayerPrefs.GetInt("taskTrigger-intro"));

            // Once counted, the trigger doesn't fire again, and the deep-link-only trigger never
            // fired.
            manager.CheckTriggers();
            Assert.Empty(taskManager.Running);
            Assert.Equal(0, service.GetTaskTriggersTimesCompleted("deepLinkOnly"));
        }

        [Fact]
        public void TriggerConditionsNestByTypeAndAnUnknownTypeStopsTheParse()
        {
            Run(new TaskTriggersSettingsParser<GameLockDto>("Data/task-triggers-nested").Parse());
            var taskManager = MonoBehaviourSingleton<TaskManager>.Instance;

            TaskTriggersService.Instance.Init();
            Assert.Equal(new object[] {"Intro"}, taskManager.Running.ConvertAll(t => t.Id));
            Engine.Step(2);
            Assert.Equal(1, TaskTriggersService.Instance.GetTaskTriggersTimesCompleted("intro"));
            Assert.Equal(0, TaskTriggersService.Instance.GetTaskTriggersTimesCompleted("deepLinkOnly"));

            // An unknown condition type throws while parsing, and the message names that type.
            var error = Assert.Throws<ArgumentException>(() => Run(new TaskTriggersSettingsParser<GameLockDto>("Data/task-triggers-unknown").Parse()));
            Assert.Contains("weather", error.Message);
        }

        [Fact]
        public void LockHoldsUntilItsConditionsPass()
        {
            var locks = LockService.Instance;
            var deepLink = new DeepLinkUnlockDefinition();
            var notDeepLink = new NestedUnlockDefinition(NestedType.Not);
            notDeepLink.AddUnlockCondition(deepLink);
            var anyOf = new NestedUnlockDefinition(NestedType.Or);
            anyOf.AddUnlockCondition(deepLink);
            anyOf.AddUnlockCondition(notDeepLink);

            var held = new Lock(1);
            held.AddUnlockCondition(deepLink);
            held.AddUnlockCondition(notDeepLink);
            var open = new Lock(2);
            open.AddUnlockCondition(notDeepLink);
            open.AddUnlockCondition(anyOf);

            // "held" needs both a condition and its negation, so it can't open; "open" passes,
            // which shows the deep-link check is false here.
            Assert.False(locks.IsUnlocked(held, null));
            Assert.True(locks.IsUnlocked(open, null));
            // A lock without conditions is unlocked.
            Assert.True(locks.IsUnlocked(new Lock(3), null));
            // An And group with no conditions throws a plain Exception, while a definition type
            // with no check throws InvalidOperationException.
            Assert.Throws<Exception>(() => locks.CheckCondition(new NestedUnlockDefinition(NestedType.And), null));
            Assert.Throws<InvalidOperationException>(() => locks.CheckCondition(new UncheckedDefinition(), null));
        }

        /// <summary>
        /// A definition type the lock service has no check for.
        /// </summary>
        private class UncheckedDefinition : IUnlockDefinition
        {
            public string Name { get { return "unchecked"; } }
            public string ParamsStr { get { return string.Empty; } }
        }

        private class ErrorCollector : ILogHandler
        {
            private readonly List<string> errors;

            public ErrorCollector(List<string> errors)
            {
                this.errors = errors;
            }

            public void LogFormat(LogType logType, Object context, string format, params object[] args)
            {
                // Only errors and exceptions are kept, formatted with their arguments; warnings
                // and info messages are dropped.
                if (logType == LogType.Error || logType == LogType.Exception) errors.Add(string.Format(format, args));
            }

            public void LogException(Exception exception, Object context)
            {
                // The full text of the exception is kept, including its stack trace.
                errors.Add(exception.ToString());
            }
        }
    }
}
