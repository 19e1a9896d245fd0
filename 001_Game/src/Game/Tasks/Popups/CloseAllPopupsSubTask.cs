/*
 * Asks the UI manager singleton to close all popups through CloseAllPopups and then yields one
 * frame. It reads no task parameters and keeps no state.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;

using Game.UI;

namespace Game.Tasks.Popups
{
    public class CloseAllPopupsSubTask : AbstractSubTask
    {
        public CloseAllPopupsSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) { }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            UIManager.Instance.CloseAllPopups();
            yield return null;
        }
    }
}
