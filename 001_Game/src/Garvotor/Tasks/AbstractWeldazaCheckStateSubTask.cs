/*
 * Base for the check-state subtasks: checks are enabled only in debug builds while the CheatTool's
 * SkipCheckStates is off, and OnError shows a CHECK_STATE_FAIL popup carrying the subclass's
 * current and expected strings.
 */
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;
using Game.UI;
using UnityEngine;

namespace Garvotor.Tasks {
	public abstract class AbstractWeldazaCheckStateSubTask : CheckStateAbstractSubTask
	{
		public AbstractWeldazaCheckStateSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{

		}
        protected override bool CheckStateEnabled()
        {
            var skipCheck = CheatTool.Instance.SkipCheckStates;
            return Debug.isDebugBuild && !skipCheck;
        }	
        protected override void OnError()
        {
			var errorMessage = new Dictionary<string, object>();
			errorMessage.Add("current", CurrentState());
			errorMessage.Add("expected", ExpectedState());
			MessagePopup.Show("ERROR", "CHECK_STATE_FAIL", errorMessage, null);
        }
	}
}
