using System;
using UnityEngine;

namespace Game.TaskTriggers
{
    /// <summary>
    /// Declares an object with an id and GameObject that runs tweens either way, stops them, plays
    /// named animations and handles taps.
    /// </summary>
    public interface IAnimableComponent
    {
        string ComponentId { get; }
        GameObject GetGameObject();
        void RunTweens(bool forward = true, Action onComplete = null);
        void StopTweens();
        void DoAnimation(string animId);
        void OnTap();
    }
}
