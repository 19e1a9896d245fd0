/*
 * Fetches the NotificationsManager singleton and ends with yield break, so the sub-task finishes
 * without yielding a frame.
 */
using System.Collections.Generic;

using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;

using Game.Notifications;

namespace Game.Tasks
{
    public class OpenDeepLinkSubTask : AbstractSubTask 
	{
        public OpenDeepLinkSubTask( Dictionary<string, ITaskParameter> parameters ) : base(parameters) { }

        public override System.Collections.IEnumerator Update()
		{
			NotificationsManager notificationManager = MonoBehaviourSingleton<NotificationsManager>.Instance;
			yield break;
		}
	}
}
