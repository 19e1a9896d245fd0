/*
 * Builds a resource name by using the resource string as a format pattern and filling it with
 * values read from task parameters. Each dictionary key is a dotted property path that is walked
 * from that parameter's value by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks.Parameter;
using Garvotor.Xml.Utils;
using UnityEngine;

namespace Garvotor.Tasks {
    public class TaskResourceResolver {
        private string resource;
        private Dictionary<string, ITaskParameter> parametersRef;

        public TaskResourceResolver(string resource, Dictionary<string, ITaskParameter> parametersRef) {
            this.resource = resource;
            this.parametersRef = parametersRef;
        }

        /// <summary>
        /// Every entry must be a TaskParameterRef, or the cast throws. Example: key "owner.id"
        /// reads Value.owner and then .id, and with the value 7 and resource "item{0}" the result
        /// is "item7". Placeholder numbers follow the dictionary's key order.
        /// </summary>
        public string Resolve() {
            List<object> values = new List<object>();

            foreach (var key in parametersRef.Keys) {
                var taskParameterRef = (TaskParameterRef) parametersRef[key];
                var properties = key.Split('.');
                var value = taskParameterRef.Value;
                foreach (var property in properties) {
                    value = ReflectionHelper.GetProperty(value, property);
                }

                values.Add(value);
            }

            return string.Format(resource, values.ToArray());
        }
    }
}
