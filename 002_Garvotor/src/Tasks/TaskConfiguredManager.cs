/*
 * Registry of task definitions by name, and the entry point for running them. Execute looks up a
 * definition and builds a fresh parameter list. It copies optional caller data in, checks required
 * values, then builds the subtask tree in a TaskContainer. The container goes to TaskManager under
 * the definition's scope. Lookup, required-value and construction failures are logged and returned
 * as a failed TaskStatus instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Garvotor.Tasks.Model.Definitions;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using UnityEngine;

namespace Garvotor.Tasks
{
    public class TaskConfiguredManager
    {
        private static TaskConfiguredManager instance;

        /// <summary>
        /// Keys are task names and override names, so several keys can point to the same
        /// definition.
        /// </summary>
        private readonly Dictionary<string, TaskDefinition> definitions = new Dictionary<string, TaskDefinition>();

        public static TaskConfiguredManager Instance
        {
            get { return instance ?? (instance = new TaskConfiguredManager()); }
        }

        public void AddTasks(IEnumerable<TaskDefinition> tasks)
        {
            foreach (var task in tasks)
            {
                definitions[task.Name] = task;
                // Registering under OverriddenTask makes calls to that name run this definition,
                // and because later entries overwrite earlier ones, load order decides which
                // definition wins.
                if (!string.IsNullOrEmpty(task.OverriddenTask)) definitions[task.OverriddenTask] = task;
            }
        }

        public bool HasTask(string taskName)
        {
            return definitions.ContainsKey(taskName);
        }

        public TaskStatus Execute(string taskName)
        {
            return Execute(taskName, null);
        }

        public TaskStatus Execute(string taskName, object data)
        {
            TaskDefinition definition;
            if (!definitions.TryGetValue(taskName, out definition))
                return Fail(string.Format("Task '{0}' is not configured", taskName));

            var parameters = new TaskParameterList(definition.TaskParameterListDefinition);
            // Caller data overwrites defaults, and members with no matching declaration still
            // create new entries.
            if (data != null) SetParameters(parameters, definition.TaskParameterListDefinition, data);

            foreach (var parameter in definition.TaskParameterListDefinition.Parameters)
            {
                // A required parameter with a null default fails unless the caller data supplies a
                // value for it, for example a required "target" declared without a value and data
                // that has no target member.
                if (parameter.Required && parameters.Get(parameter.Name).Value == null)
                    return Fail(string.Format("Task '{0}': required parameter '{1}' has no value", taskName, parameter.Name));
            }

            TaskContainer container;
            try
            {
                // A null Resource means no resolver; otherwise a resolver is created with an empty
                // parameter dictionary.
                var resolver = definition.Resource == null
                    ? null
                    : new TaskResourceResolver(definition.Resource, new Dictionary<string, ITaskParameter>());
                // Subtask creation errors, such as a null subtask type or a missing constructor,
                // are caught below.
                container = new TaskContainer(definition, definition.Root.CreateSubTask(parameters), parameters, resolver);
            }
            catch (Exception e)
            {
                return Fail(string.Format("Task '{0}' could not be created: {1}", taskName, e.Message));
            }

            // The task name becomes the container id before scheduling.
            container.Id = taskName;
            container.GetStatus().SetParameters(parameters);
            // TaskManager receives the scope name, so Global tasks pass an empty string.
            return MonoBehaviourSingleton<TaskManager>.Instance.Execute(container, definition.Scope.Name);
        }

        /// <summary>
        /// Copies every public instance field and every readable, non-indexed property of data into
        /// the list by name; for example, new { target = 5 } sets the parameter "target".
        /// </summary>
        private static void SetParameters(TaskParameterList parameters, TaskParameterListDefinition declared, object data)
        {
            foreach (var member in data.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                object value;
                if (member is FieldInfo field)
                    value = field.GetValue(data);
                else if (member is PropertyInfo property && property.CanRead && property.GetIndexParameters().Length == 0)
                    value = property.GetValue(data);
                else
                    continue;

                parameters.Get(GetParameterName(member.Name, parameters, declared)).Value = value;
            }
        }

        /// <summary>
        /// Maps tuple-style member names to declared parameters by position. With declarations a
        /// and b, Item2 becomes b. Item3, Item0, or a name already present in the list stays as it
        /// is.
        /// </summary>
        private static string GetParameterName(string memberName, TaskParameterList parameters, TaskParameterListDefinition declared)
        {
            int position;
            if (parameters.Contains(memberName) || !memberName.StartsWith("Item") ||
                !int.TryParse(memberName.Substring(4), out position) || position < 1 ||
                position > declared.Parameters.Count)
                return memberName;

            return declared.Parameters[position - 1].Name;
        }

        private static TaskStatus Fail(string message)
        {
            Debug.LogError(message);
            // The returned status carries the Failed state and the message in ErrorMsg, so callers
            // get a status instead of an exception.
            return new TaskStatus(null) {State = TaskState.Failed, ErrorMsg = message};
        }
    }
}
