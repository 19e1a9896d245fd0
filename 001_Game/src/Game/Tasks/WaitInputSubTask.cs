/*
 * Waits for the next mouse-down reported by InputManager. Update resets its flags, subscribes to
 * OnTap and OnMouseDown, and yields each frame until the mouse-down handler calls Exit. Exit
 * unsubscribes both handlers and sets the exit flag; Cancel unsubscribes without finishing.
 */
using System;
using System.Collections;
using Game.Logic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Inputs;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class WaitInputSubTask : AbstractSubTask
    {
        bool exit;
        bool waitMouseDown;
        public WaitInputSubTask(ParametersDictionary parameters)
            : base(parameters)
        {  
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            // Resetting here lets the same instance run again after it has finished once.
            exit = false;
            waitMouseDown = true;

            MonoBehaviourSingleton<InputManager>.Instance.OnTap += OnTap;
            MonoBehaviourSingleton<InputManager>.Instance.OnMouseDown += OnMouseDown;

            while(!exit)
            {
                yield return null;
            }
        }

        void Exit()
        {
            RemoveListeners();
            // Listeners are removed before the flag is set, so later mouse-downs are no longer
            // delivered while the loop is still waiting to notice the flag.
            exit = true;
        }

        public override void Cancel()
        {
            RemoveListeners();
        }

        void RemoveListeners()
        {
            MonoBehaviourSingleton<InputManager>.Instance.OnTap -= OnTap;
            MonoBehaviourSingleton<InputManager>.Instance.OnMouseDown -= OnMouseDown;
        }

        void OnTap(object sender, EventArgs args)
        {
        }

        void OnMouseDown(object sender, EventArgs args)
        {
            if(waitMouseDown)
            {
                Exit();
            }
        }
    }
}
