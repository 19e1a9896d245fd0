/*
 * Base for a single step of a task. It holds a named parameter dictionary and gives typed access
 * to it, while subclasses supply Update, the coroutine body. Reads come in two forms: a strict one
 * that throws on a missing key, a null value or a failed conversion, and a lenient one that falls
 * back to a default. When a stored value is not already of the requested type, both forms convert
 * it by passing the target type name and the value's string form to the TypeResolverMapper. Writes
 * only replace values of keys that already exist, and the lifecycle hooks are empty unless
 * overridden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;
using Garvotor.Tasks.Settings.Mappers;
using Garvotor.Tasks.Settings.Mappers.Resolver;
using UnityEngine;

namespace Garvotor.Tasks
{
    public abstract class AbstractSubTask : ISubTask
    {
        private TaskManager taskManager;
        private readonly Dictionary<string, ITaskParameter> parameters;

        public AbstractSubTask() : this(null)
        {
        }

        public AbstractSubTask(Dictionary<string, ITaskParameter> parameters)
        {
            // A null dictionary becomes an empty one, so lookups never need to check for null.
            this.parameters = parameters ?? new Dictionary<string, ITaskParameter>();
        }

        /// <summary>
        /// Set by the owning container; here it is used only in error messages.
        /// </summary>
        public TaskContainer Owner { get; set; }

        protected Dictionary<string, ITaskParameter>.ValueCollection Parameters => parameters.Values;
        protected bool HasParameters => parameters.Keys.Count != 0;

        /// <summary>
        /// False means Update is driven over several frames. The iterator subtasks step a child
        /// that returns true only once, and treat it as done.
        /// </summary>
        public virtual bool AtOnce()
        {
            return false;
        }

        public virtual void Pause()
        {
        }

        public virtual void Resume()
        {
        }

        public virtual void Cancel()
        {
        }

        public virtual void Skip()
        {
        }

        public abstract IEnumerator Update();

        /// <summary>
        /// Untyped strict read: throws NullReferenceException both when the key is absent and when
        /// its value is null.
        /// </summary>
        protected object GetParameterValue(string name)
        {
            if (HasParameterValue(name))
            {
                var parameter = parameters[name];
                if (parameter.Value == null)
                    throw new NullReferenceException(
                        $"No value for parameter with key [{name}] asked by subtask [{this}] for task: [{Owner}]");

                return parameter.Value;
            }

            throw new NullReferenceException(
                $"There is no parameter with the key [{name}] asked by subtask [{this}] for task: [{Owner}]");
        }

        protected T GetParameterValue<T>(string name)
        {
            if (HasParameterValue(name))
            {
                var parameter = parameters[name];
                if (parameter.Value == null)
                    throw new NullReferenceException(
                        $"No value for parameter with key [{name}] asked by subtask [{this}] on Task: [{Owner}]");

                // A value of the wrong type is converted through its string form; asking for an
                // int when a string is stored calls Map with System.Int32 and that string.
                if (!(parameter.Value is T))
                {
                    var mapValue = default(T);
                    try
                    {
                        var mapper = MapperFactory.Get<TypeResolverMapper>();
                        mapValue = (T) mapper.Map(typeof(T).ToString(), parameter.Value.ToString());
                    }
                    catch (Exception e)
                    {
                        var msg = string.Format(
                            "The T Type [{0}] provided by the client mismatch with the object Type [{1}] for the parameter with name: [{2}] asked by subtask [{3}]  - Error-> {4}",
                            typeof(T), parameter.Value.GetType(), name, this, e.Message);
                        // Any conversion failure is rethrown as TypeLoadException, carrying the
                        // requested type, the actual type, the key and the mapper's message.
                        throw new TypeLoadException(msg);
                    }

                    return mapValue;
                }

                return (T) parameter.Value;
            }

            throw new NullReferenceException(
                $"There is no parameter with the key [{name}] asked by subtask [{this}] for task: [{Owner}]");
        }

        /// <summary>
        /// Lenient read that returns default(T) when the key is missing, the value is null or the
        /// conversion fails.
        /// </summary>
        protected T TryGetParameterValue<T>(string name)
        {
            return TryGetParameterValue(name, default(T));
        }

        protected T TryGetParameterValue<T>(string name, T defaultValue)
        {
            if (HasParameterValue(name))
            {
                var parameter = parameters[name];

                if (parameter.Value != null)
                {
                    if (!(parameter.Value is T))
                    {
                        var mapValue = default(T);
                        try
                        {
                            var mapper = MapperFactory.Get<TypeResolverMapper>();
                            mapValue = (T) mapper.Map(typeof(T).ToString(), parameter.Value.ToString());
                        }
                        catch (Exception e)
                        {
                            // Conversion failures are logged instead of thrown, and the caller
                            // gets the default.
                            Debug.LogErrorFormat("Exception: {0}", e);
                            return defaultValue;
                        }

                        return mapValue;
                    }

                    return (T) parameter.Value;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Only replaces an existing key, so parameters cannot be added after construction; an
        /// unknown name throws KeyNotFoundException.
        /// </summary>
        protected void SetParameterValue(string name, object value)
        {
            if (!HasParameterValue(name))
                throw new KeyNotFoundException(
                    $"There is no parameter with the name: [{name}] into parameter list of subtask: [{this}] for task: [{Owner}]");
            var parameter = parameters[name];
            parameter.Value = value;
        }

        /// <summary>
        /// Works like SetParameterValue but reports an unknown name by returning false.
        /// </summary>
        protected bool TrySetParameterValue(string name, object value)
        {
            if (HasParameterValue(name))
            {
                var parameter = parameters[name];
                parameter.Value = value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the value is already T or the mapper converts it without throwing. A missing
        /// key gives false. A null value makes ToString throw inside the try, which is logged and
        /// also gives false.
        /// </summary>
        protected bool CheckType<T>(string name)
        {
            if (HasParameterValue(name))
            {
                var parameter = parameters[name];

                if (parameter.Value is T) return true;

                try
                {
                    var mapper = MapperFactory.Get<TypeResolverMapper>();
                    mapper.Map(typeof(T).ToString(), parameter.Value.ToString());
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("Exception: {0}", e);
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Tests the key only, so a present key with a null value still counts.
        /// </summary>
        protected bool HasParameterValue(string name)
        {
            return parameters.ContainsKey(name);
        }

        public override string ToString()
        {
            return $"[AbstractSubTask--> Name: {GetType()}";
        }
    }
}
