/*
 * Shows the app-rate alert built in the constructor and then calls SetNextTimeInvokation on it,
 * both in the same frame, before yielding once. Each task instance owns its own alert object.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.NativeAlert;

namespace Game.Tasks.Popups
{
    public class ShowAppRatePopupSubTask : AbstractSubTask
    {
        private AppRateAlert _appRateAlert;

        public ShowAppRatePopupSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        { 
            _appRateAlert = new AppRateAlert();
        }
        
        public override IEnumerator Update()
        {
            _appRateAlert.Show();
            _appRateAlert.SetNextTimeInvokation();
            yield return null;
        }
    }
}
