/*
 * Base for subtasks whose automatic behaviour runs only in debug builds when AutoEnabled is true,
 * and which otherwise finish immediately. AtOnce and Update use the same test, so the subtask
 * reports itself as instant exactly when Update yields nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;
using UnityEngine;

namespace Garvotor.Tasks
{
    public abstract class AutoAbstractSubTask : AbstractSubTask
    {
        public AutoAbstractSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return !IsDebugBuild() || !AutoEnabled();
        }

        protected abstract bool AutoEnabled();

        public abstract IEnumerator UpdateAuto();

        protected virtual bool IsDebugBuild()
        {
            return Debug.isDebugBuild;
        }

        public override IEnumerator Update()
        {
            if (!IsDebugBuild() || !AutoEnabled()) yield break;

            // Forwards every value from UpdateAuto, so the caller's loop resumes it step by step.
            var routine = UpdateAuto();
            while (routine.MoveNext()) yield return routine.Current;
        }
    }
}
