/*
 * Base class for loading steps. A task starts Waiting, and Execute runs it at most once: it
 * switches to Running, drives the subclass's Update through a BatchEnumerator configured with
 * MinStepTime and MinCheckCount, marks the task Completed and then invokes the callback. Weight
 * and Dependencies are exposed for whatever schedules the tasks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Utils;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Game.Loading
{
    public abstract class LoadingTask
    {
        public const float DefaultWeight = 1f;

        /// <summary>
        /// Recorded and read only in debug builds.
        /// </summary>
        private float _loadingtaskStartTime;
        
        public LoadingTask(float weight = DefaultWeight)
        {
            Weight = weight;
            State = TaskState.Waiting;
            Dependencies = new List<string>();
        }

        protected abstract IEnumerator Update();

        /// <summary>
        /// Subclasses may override this and MinCheckCount to change how BatchEnumerator paces their
        /// steps.
        /// </summary>
        protected virtual float MinStepTime {
            get { return .2f; }
        }

        protected virtual int MinCheckCount {
            get { return 5;  }
        }

        public TaskState State { get; protected set; }
        public float Weight { get; protected set; }
        public List<string> Dependencies { get; protected set; }

        public virtual string Name {
            get { return GetType().Name; }
        }

        public virtual float Progress {
            // Without an override, reports 0 until completion and then 1, with no partial values.
            get { return (State == TaskState.Completed ? 1 : 0); }
        }

        /// <summary>
        /// Appends without checking, so duplicates are kept.
        /// </summary>
        public void AddDependencies(params string[] dependencies)
        {
            foreach (string dependency in dependencies) {
                Dependencies.Add(dependency);
            }
        }
        
        public IEnumerator Execute(Action onCompleted)
        {
            // A second call on a Running or Completed task yields nothing and does not invoke
            // onCompleted.
            if (State != TaskState.Waiting) yield break;
            if (Debug.isDebugBuild) _loadingtaskStartTime = Time.realtimeSinceStartup;

            Debug.LogFormat("Running {0}", Name);
            State = TaskState.Running;
            
            var updateEnum = new BatchEnumerator(
                Update(), MinStepTime, MinCheckCount);

            while (updateEnum.MoveNext()) {
                yield return updateEnum.Current;
            }

            // Set before the callback runs, so the callback already sees State as Completed and
            // the default Progress as 1.
            State = TaskState.Completed;
            if (Debug.isDebugBuild)
            {
                Debug.LogFormat("{0} completed", Name);
                Debug.LogFormat("{0} completed in {1} seconds", Name,Time.realtimeSinceStartup - _loadingtaskStartTime);
            }

            if (onCompleted != null) {
                onCompleted();
            }
        }
    }
}
