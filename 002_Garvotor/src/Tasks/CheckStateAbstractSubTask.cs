/*
 * Base for subtasks that assert game state. When checking is enabled and CheckState fails, it logs
 * the current and expected states and throws CheckStateException. AtOnce is always true, so it
 * runs in a single step.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;
using UnityEngine;

namespace Garvotor.Tasks
{
    public abstract class CheckStateAbstractSubTask : AbstractSubTask
    {
        public CheckStateAbstractSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public virtual string CheckTaskName
        {
            // Defaults to the concrete class name, which appears in the log and exception text.
            get { return GetType().Name; }
        }

        public override bool AtOnce()
        {
            return true;
        }

        protected abstract bool CheckState();
        protected abstract string CurrentState();
        protected abstract string ExpectedState();

        /// <summary>
        /// Checks run only in debug builds unless a subclass overrides this.
        /// </summary>
        protected virtual bool CheckStateEnabled()
        {
            return Debug.isDebugBuild;
        }

        protected virtual void OnError()
        {
            Debug.LogErrorFormat("{0}: current state '{1}', expected '{2}'", CheckTaskName, CurrentState(), ExpectedState());
        }

        public override IEnumerator Update()
        {
            if (CheckStateEnabled() && !CheckState())
            {
                OnError();
                // CurrentState and ExpectedState are called again after OnError, so they must
                // tolerate repeated calls; the exception surfaces on the first MoveNext.
                throw new CheckStateException(CheckTaskName, CurrentState(), ExpectedState());
            }

            yield break;
        }
    }
}
