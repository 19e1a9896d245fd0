/*
 * Base for the game's automated steps. It counts the build as allowing them when the allowCheats
 * local property is true or Unity reports a development build.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Settings;
using UnityEngine;

namespace Game.Tasks.Auto
{
    public abstract class GameAutoSubtaskAbstract : AutoAbstractSubTask
    {
        public GameAutoSubtaskAbstract(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        protected override bool IsDebugBuild()
        {
            // A missing property counts as false.
            return (LocalProperties.GetBool("allowCheats") ?? false) || Debug.isDebugBuild;
        }
    }
}
