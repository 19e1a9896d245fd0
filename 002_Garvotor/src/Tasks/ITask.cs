/*
 * Contract for a runnable task with tags, required resources and an id; Start takes separate
 * callbacks for success, cancel, skip and error, and GetStatus reports the state.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Garvotor.Tasks
{
    public interface ITask
    {
        HashSet<string> Tags { get; }
        HashSet<string> Resources { get; }
        object Id { get; set; }
        void Require(string resource);
        void Start(Action<ITask> onSuccess, Action<ITask> onCanceled, Action<ITask> onSkipped, Action<ITask> onError);
        void Cancel();
        void Skip();
        void Pause();
        void Resume();
        IEnumerator Update();
        TaskStatus GetStatus();
    }
}
