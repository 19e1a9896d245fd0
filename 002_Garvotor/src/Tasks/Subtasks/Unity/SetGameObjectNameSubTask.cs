/*
 * Renames a GameObject, or the GameObject behind a Component, from the "gameObject" and "name"
 * parameters in a single step.
 */
using Garvotor.Tasks.Parameter;
using System.Collections;
using System.Collections.Generic;

namespace Garvotor.Tasks.Subtasks.Unity
{
    public class SetGameObjectNameSubTask : AbstractSubTask
    {
        public SetGameObjectNameSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override bool AtOnce()
        {
            return true;
        }
        public override IEnumerator Update()
        {
            UnityEngine.Object gameObject = this.TryGetParameterValue <UnityEngine.Object> ("gameObject", null);
            // If no "name" parameter is given, the object is renamed "_undef". A missing target,
            // or one of another kind, is left unchanged.
            string newName = this.TryGetParameterValue("name", "_undef");

            if (gameObject is UnityEngine.GameObject)
                ((UnityEngine.GameObject)gameObject).name = newName;
            else if (gameObject is UnityEngine.Component)
                ((UnityEngine.Component)gameObject).name = newName;
            
            yield return null;
        }
    }
}
