/*
 * Parses the task config and then the task-trigger config, forwarding each parser's yielded steps
 * so parsing spreads across frames. A static flag makes any later instance skip the work once one
 * run has finished.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks.Settings;
using Garvotor.TaskTriggers.Settings.Parsers;
using Game.Locks.Parsers;

using Debug = UnityEngine.Debug;

namespace Game.Loading
{
    public class LoadLocksAndTasksLoadingTask : LoadingTask
    {
        public LoadLocksAndTasksLoadingTask(float weight = DefaultWeight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            if (done) yield break;

            foreach (var parser in GetParsers())
            {
                IEnumerator parseSteps = parser.Parse();
                // Drives the nested enumerator by hand so that its yields pass out through this
                // task's own enumerator.
                while (parseSteps.MoveNext()) {
                    yield return parseSteps.Current;
                }
            }

            done = true;
        }

        private IEnumerable<ISettingsParser> GetParsers()
        {
            yield return new TaskSettingsParser("Data/task-config");
            yield return new TaskTriggersSettingsParser<GameLockDto>("Data/task-triggers-config");
        }

        /// <summary>
        /// Static, so shared by all instances; it is set only after both parsers have finished.
        /// </summary>
        protected static bool done = false;
    }
}
