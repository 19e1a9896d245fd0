/*
 * Event arguments carrying the stage that was activated, fixed at construction.
 */
using System;
using Game.PlayerData;

namespace Game.Data.Player.World.Events
{
    public class ActivateStageEventArgs : EventArgs
    {
        public ActivateStageEventArgs(Stage stage)
        {
            Stage = stage;
        }

        public Stage Stage { get; private set; }
    }
}
