/*
 * Plain data holder for the last played stage: its Stage, related GameObjects and island
 * controllers, a win flag and MaxNumber.
 */
using UnityEngine;
using Game.PlayerData;

namespace Game.Map
{
    public class LastPlayedDefinition
    {
        public Stage LastPlayedStage;
        public GameObject LastStageGo;
        public GameObject LastPlayedStageGo;
        public IslandController LastActiveIsland;
        public IslandController LastPlayedIsland;
        public IslandController LastIsland;
        public bool Won;
        public int MaxNumber;
    }
}
