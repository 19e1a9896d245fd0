/*
 * Event arguments carrying the stage that was completed, fixed at construction.
 */
using System;
using Game.PlayerData;

namespace Game.Data.Player.World.Events
{
    public class CompleteStageEventArgs : EventArgs
    {
        public CompleteStageEventArgs(Stage stage)
        {
            Stage = stage;
        }

        public Stage Stage { get; private set; }
    }
}
