/*
 * Sets one property on a component of a scene object, using parameters read when the enumerator
 * first runs. The target may be a Transform, a GameObject or any other Component. The component is
 * looked up by its type name string, the property is written through ReflectionHelper, and then
 * the routine yields once and ends.
 */
using Garvotor.Tasks.Parameter;
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Xml.Utils;

namespace Garvotor.Tasks.Subtasks.Unity
{
    public class SetComponentPropertySubTask : AbstractSubTask
    {
        public SetComponentPropertySubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override bool AtOnce()
        {
            return true;
        }
        public override IEnumerator Update()
        {
            object source = this.GetParameterValue <object> ("target");
            string componentName = this.GetParameterValue <string> ("componentName");
            string propertyName = this.GetParameterValue <string> ("propertyName");
            object propertyValue = this.GetParameterValue <object> ("propertyValue");

            UnityEngine.Component comp;
            // A non-null value that is neither Transform nor GameObject is cast to Component, so
            // any other type throws InvalidCastException here.
            if (source is UnityEngine.Transform)
                comp = ((UnityEngine.Transform)source).GetComponent(componentName);
            else if (source is UnityEngine.GameObject)
                comp = ((UnityEngine.GameObject)source).GetComponent(componentName);
            else
                comp = ((UnityEngine.Component) source).GetComponent(componentName);

            if (comp == null)
                throw new ArgumentException(string.Format("component {0} not found in object.", componentName));

            ReflectionHelper.SetProperty(comp, propertyName, propertyValue);
            yield return null;
        }
    }
}
