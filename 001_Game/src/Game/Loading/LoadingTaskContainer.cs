/*
 * Runs named LoadingTasks as coroutines in dependency order and reports their weighted progress.
 * Execute starts every task whose dependencies are completed. Each task's completion callback runs
 * that scan again, so dependent tasks start as their prerequisites finish. onCompleted fires once,
 * on the first scan that finds every task completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Utils;
using UnityEngine;

namespace Game.Loading
{
    public class LoadingTaskContainer
    {
        private Action onCompleted;
        bool isCompleted;
        private float _loadingtaskStartTime;

        public float Progress
        {
            get
            {
                float value = 0;
                float weight = 0;
                foreach (LoadingTask task in tasks.Values)
                {
                    // A weighted mean: weights 1 and 3 at progress 1 and 0.5 give (1 + 1.5) / 4 =
                    // 0.625. With no tasks, or a total weight of zero, it returns 0.
                    value += task.Weight * task.Progress;
                    weight += task.Weight;
                }
                return weight > 0 ? value / weight : 0;
            }
        }

        Dictionary<string, LoadingTask> tasks = new Dictionary<string, LoadingTask>();

        public bool IsCompleted
        {
            get
            {
                return isCompleted;
            }
        }

        public LoadingTaskContainer(Action onCompleted = null)
        {
            this.onCompleted = onCompleted;
        }

        public LoadingTask AddTask(string taskId, LoadingTask task)
        {
            // Dictionary.Add throws on a repeated task ID.
            tasks.Add(taskId, task);
            return task;
        }

        public void Execute()
        {

            Debug.Log("Executing loading tasks");
            if (Debug.isDebugBuild) _loadingtaskStartTime = Time.realtimeSinceStartup;
            ExecuteReadyTasks();
        }

        void ExecuteReadyTasks()
        {
            foreach (LoadingTask task in GetReadyTasks())
                ExecuteTask(task);

            // The isCompleted flag stops later completion callbacks from firing onCompleted again.
            // A container with no tasks completes on the first Execute.
            if (!isCompleted && AreCompleted(tasks.Values))
            {
                Debug.Log("Loading tasks completed");
                if (Debug.isDebugBuild)
                    Debug.LogFormat("LOADING TASKS COMPLETED in --{0}-- seconds",
                        Time.realtimeSinceStartup - _loadingtaskStartTime);

                isCompleted = true;
                if (onCompleted != null) onCompleted();
            }
        }

        void ExecuteTask(LoadingTask task)
        {
            Utils.GameInstances.coroutineRunner.StartCoroutine(task.Execute(OnTaskComplete));
        }

        void OnTaskComplete()
        {
            ExecuteReadyTasks();
        }

        IEnumerable<LoadingTask> GetReadyTasks()
        {
            return tasks.Values.Where(IsReady);
        }

        bool IsReady(LoadingTask task)
        {
            return AreCompleted(GetDependencyTasks(task));
        }

        IEnumerable<LoadingTask> GetDependencyTasks(LoadingTask task)
        {
            // Dependency IDs with no registered task are dropped, so they never hold a task back.
            return task.Dependencies.Select(id => GetTask(id)).Where(t => t != null);
        }

        LoadingTask GetTask(string id)
        {
            LoadingTask result;
            return tasks.TryGetValue(id, out result) ? result : null;
        }

        bool AreCompleted(IEnumerable<LoadingTask> subtasks)
        {
            return !subtasks.
                Where(task => task.State != TaskState.Completed).Any();
        }
    }
}
