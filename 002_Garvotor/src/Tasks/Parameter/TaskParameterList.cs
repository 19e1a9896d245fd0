/*
 * Holds one task execution's parameter values by name, seeded from the declared defaults. Lookups
 * create missing entries on demand. Typed reads of a value with a different type fall back to
 * string conversion through TypeResolverMapper.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks.Model.Definitions;
using Garvotor.Tasks.Settings.Mappers;
using Garvotor.Tasks.Settings.Mappers.Resolver;

namespace Garvotor.Tasks.Parameter
{
    public class TaskParameterList
    {
        private readonly TaskParameterListDefinition definition;
        private readonly Dictionary<string, ITaskParameter> parameters = new Dictionary<string, ITaskParameter>();

        public TaskParameterList(TaskParameterListDefinition definition)
        {
            // A null definition behaves like one with no declared parameters.
            this.definition = definition ?? new TaskParameterListDefinition();
            Reset();
        }

        public ITaskParameter Get(string name)
        {
            ITaskParameter parameter;
            // An unknown name is added with a null value, so later reads and writes of that name
            // share one entry, and Contains returns true after Get.
            if (!parameters.TryGetValue(name, out parameter))
            {
                parameter = new TaskParameter(name, null);
                parameters.Add(name, parameter);
            }

            return parameter;
        }

        public bool Contains(string name)
        {
            return parameters.ContainsKey(name);
        }

        public T GetParameterValue<T>(string name)
        {
            var value = Get(name).Value;
            if (value == null) return default(T);
            // A value of another type is converted from its string form; for example, the string
            // "1,2,3" read as Vector3 goes to the mapper under the key "UnityEngine.Vector3".
            if (value is T) return (T) value;

            return (T) MapperFactory.Get<TypeResolverMapper>().Map(typeof(T).ToString(), value.ToString());
        }

        /// <summary>
        /// Drops every value, including entries created by Get, and restores the declared defaults;
        /// duplicate declared names make Add throw.
        /// </summary>
        public void Reset()
        {
            parameters.Clear();
            foreach (var parameter in definition.Parameters)
                parameters.Add(parameter.Name, new TaskParameter(parameter.Name, parameter.Value));
        }

        public override string ToString()
        {
            return string.Join(", ", parameters.Values.Select(p => p.ToString()));
        }
    }
}
