/*
 * Lets code attach callbacks to named animation events and runs them when an event name is
 * received.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Utils
{
    public class AnimationEventListener : MonoBehaviour
    {
        private readonly Dictionary<string, Action> actions = new Dictionary<string, Action>();

        public void AddAction(string eventName, Action action)
        {
            Action current;
            // A second action for the same name is chained, and both run in the order added.
            actions[eventName] = actions.TryGetValue(eventName, out current) ? current + action : action;
        }

        public void OnAnimationEvent(string eventName)
        {
            Action action;
            if (actions.TryGetValue(eventName, out action) && action != null)
            {
                action();
            }
        }
    }
}
