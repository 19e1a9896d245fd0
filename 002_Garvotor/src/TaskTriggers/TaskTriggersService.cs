/*
 * Runs configured tasks automatically when their unlock conditions hold. Triggers are registered
 * statically, and CheckTriggers fires each eligible one through TaskConfiguredManager. Successful
 * runs are counted in PlayerPrefs under a prefixed key. Checks do nothing until Init is called,
 * and Pause stops them until Resume.
 */
using System.Collections.Generic;
using Garvotor.Locks;
using Garvotor.Tasks;
using UnityEngine;

namespace Garvotor.TaskTriggers
{
    public class TaskTriggersService
    {
        private const string KeyPrefix = "taskTrigger-";

        protected static TaskTriggersService instance;
        /// <summary>
        /// Shared by the instance and the static AddTrigger method, and keyed by trigger id.
        /// </summary>
        protected static readonly Dictionary<string, TaskTrigger> triggers = new Dictionary<string, TaskTrigger>();

        /// <summary>
        /// Ids whose task is still in progress, so one trigger is not started again while its run
        /// is unfinished.
        /// </summary>
        private readonly HashSet<string> running = new HashSet<string>();
        private bool initialized;
        private bool paused;

        public static TaskTriggersService Instance
        {
            get { return instance ?? (instance = new TaskTriggersService()); }
        }

        public static void AddTrigger(TaskTrigger trigger)
        {
            triggers[trigger.Id] = trigger;
        }

        public void Init()
        {
            initialized = true;
            paused = false;
            CheckTriggers();
        }

        public void Pause()
        {
            paused = true;
        }

        public void Resume()
        {
            paused = false;
        }

        public void CheckTriggers()
        {
            if (!initialized || paused) return;

            // Iterates over a copy, so a trigger added while another one fires cannot break the
            // enumeration.
            foreach (var trigger in new List<TaskTrigger>(triggers.Values))
            {
                // Re-checked on every pass, so a pause that happens while firing stops the
                // remaining triggers.
                if (paused) return;
                if (running.Contains(trigger.Id)) continue;
                // Times of 0 or less means no limit; with Times 1 and one recorded success, the
                // trigger is skipped.
                if (trigger.Times > 0 && GetTaskTriggersTimesCompleted(trigger.Id) >= trigger.Times) continue;
                if (!LockService.Instance.IsUnlocked(trigger.Conditions, null)) continue;

                Fire(trigger);
            }
        }

        /// <summary>
        /// Reads the success count stored under "taskTrigger-" plus the id, or 0 if none is stored.
        /// </summary>
        public int GetTaskTriggersTimesCompleted(string id)
        {
            return GetInt(KeyPrefix + id, 0);
        }

        /// <summary>
        /// GetInt and SetInt are the only storage access here, so overriding them replaces
        /// PlayerPrefs.
        /// </summary>
        protected virtual int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        protected virtual void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        private void Fire(TaskTrigger trigger)
        {
            // A task that is already complete goes straight to the end handler; otherwise the id
            // is marked running until the end callback fires.
            var status = TaskConfiguredManager.Instance.Execute(trigger.TaskName);
            if (status.Completed)
            {
                OnTriggerTaskEnd(trigger, status);
                return;
            }

            running.Add(trigger.Id);
            status.AddEndCallback(task => OnTriggerTaskEnd(trigger, task.GetStatus()));
        }

        private void OnTriggerTaskEnd(TaskTrigger trigger, TaskStatus status)
        {
            running.Remove(trigger.Id);
            // Only successes are counted, while any other end just clears the running mark so a
            // later check can fire the trigger again.
            if (status.Succeeded) SetInt(KeyPrefix + trigger.Id, GetTaskTriggersTimesCompleted(trigger.Id) + 1);
        }
    }
}
