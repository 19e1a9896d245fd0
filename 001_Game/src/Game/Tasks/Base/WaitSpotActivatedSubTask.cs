/*
 * Step that waits until a base spot is productive. If the spot already is, the step finishes at
 * once. Otherwise it subscribes to the spot's placedItem event and checks a completion flag each
 * frame until the handler sets it. It unsubscribes on completion and on cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Data.Player.Base;
using Game.Facades;
using JetBrains.Annotations;
using SpotState = Game.Data.Player.Base.SpotState;

namespace Game.Tasks.Base
{
    [UsedImplicitly]
    public class WaitSpotActivatedSubTask : AbstractSubTask
    {
        private string _spotId;
        private Spot _spot;

        public WaitSpotActivatedSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        private bool Completed { get; set; }

        public override IEnumerator Update()
        {
            // The flag is reset so a rerun of the same instance waits again.
            Completed = false;

            _spotId = GetParameterValue<string>("spotId");
            _spot = AbstractFacade<BaseFacade>.Instance.GetSpot(_spotId);
            if (_spot.State == SpotState.Productive)
            {
                Completed = true;
                yield return null;
            }
            else
            {
                BindCallbacks();
            }

            while (!Completed)
            {
                yield return null;
            }
        }

        private void OnSpotActivated(object sender, EventArgs args)
        {
            UnbindCallbacks();
            // Completion follows any placedItem event; the spot's state is not checked again.
            Completed = true;
        }

        public override void Cancel()
        {
            // Cancel unbinds so the spot holds no handler after the step is abandoned.
            UnbindCallbacks();
        }

        private void BindCallbacks()
        {
            _spot.placedItem += OnSpotActivated;
        }

        private void UnbindCallbacks()
        {
            _spot.placedItem -= OnSpotActivated;
        }
    }
}
