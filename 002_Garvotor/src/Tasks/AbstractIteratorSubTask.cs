/*
 * Base for subtasks that expand into a list of child subtasks, one for each item of a collection
 * parameter. CreateSubTasks reads three values: the child type name, a comma-separated list of
 * iterator parameter names, and a shared parameter dictionary. It then walks the first iterator's
 * collection and, for each item, builds a fresh parameter set in which every iterator key holds
 * its current item. Children are created by reflection from the type name. Subclasses call
 * CreateSubTasks from Update and decide whether the children run one after another or together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;
using Garvotor.Xml.Utils;
using UnityEngine;

namespace Garvotor.Tasks
{
    public abstract class AbstractIteratorSubTask : AbstractSubTask
    {
        protected List<ISubTask> subTasks;

        public AbstractIteratorSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        protected void CreateSubTasks()
        {
            subTasks = new List<ISubTask>();

            // All three parameters are required; GetParameterValue throws if any of them is
            // missing or null.
            var subTaskName = this.GetParameterValue<string>("subTaskName");
            var iterators = this.GetParameterValue<string>("iterators");
            var parameters = this.GetParameterValue<Dictionary<string, object>>("parameters");

            // Names are split without trimming, so a space after a comma becomes part of the key.
            var iteratorNames = iterators.Split(',');
            if (iteratorNames.Length < 0) Debug.LogError("AbstractIteratorSubTask: no iterator defined.");

            var enumerators = CreateEnumerators(iteratorNames, parameters);

            //Assume first parameters is an array enumerator that defines the number
            //of sub tasks to be instantiated.
            var globalEnumerator = enumerators[iteratorNames[0]];

            // The first iterator sets the number of children and the others advance in lockstep,
            // so items pair up by position. For example, targets [a,b,c] with delays [1,2,3] give
            // the children (a,1), (b,2) and (c,3).
            while (globalEnumerator.MoveNext())
            {
                // A new parameter set for each child keeps one child's iterator values from
                // overwriting another's.
                var subTaskParameters = CreateSubTaskParameters(parameters);

                foreach (var pair in enumerators)
                {
                    // The while condition has already advanced the first iterator, so only the
                    // others are moved here.
                    if (pair.Key != iteratorNames[0])
                        pair.Value.MoveNext();

                    subTaskParameters[pair.Key].Value = pair.Value.Current;
                }

                subTasks.Add(CreateSubTask(subTaskName, subTaskParameters));
            }
        }

        /// <summary>
        /// Only parameters holding an IEnumerable get an enumerator; a value that is not enumerable
        /// is left out. A name absent from parameters throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, IEnumerator> CreateEnumerators(string[] names, Dictionary<string, object> parameters)
        {
            var enumerators = new Dictionary<string, IEnumerator>();
            foreach (var name in names)
                if (parameters[name] is IEnumerable enumerable)
                    enumerators[name] = enumerable.GetEnumerator();

            return enumerators;
        }

        private Dictionary<string, ITaskParameter> CreateSubTaskParameters(Dictionary<string, object> parameters)
        {
            var subTaskParameters = new Dictionary<string, ITaskParameter>();

            foreach (var pair in parameters) subTaskParameters[pair.Key] = new TaskParameter(pair.Key, pair.Value);

            return subTaskParameters;
        }

        private ISubTask CreateSubTask(string subTaskName, Dictionary<string, ITaskParameter> parameters)
        {
            var type = ReflectionHelper.GetCustomType(subTaskName);
            if (type == null)
            {
                throw new ArgumentException("AbstractIteratorSubTask: type " + subTaskName + " not found.");
            }
            
            // The child type needs a constructor taking the parameter dictionary, which Activator
            // passes as its single argument.
            var subTask = (ISubTask) Activator.CreateInstance(type, parameters);
            return subTask;
        }
    }
}
