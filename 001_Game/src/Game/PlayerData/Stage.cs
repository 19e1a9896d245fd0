/*
 * Represents one stage of an island, parsed from JSON with its cost, grading thresholds, gameplay
 * mechanics, play stats, progress state and an optional lock. A stage counts as locked when its
 * island is locked or when its own lock is not yet unlocked in LockService. Activate and Complete
 * change the state, set animation flags for the view and raise events that PlayerMap forwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Game.Locks;
using Garvotor.Locks;
using Garvotor.Locks.Definitions;
using Game.Data.Player.World.Events;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Trades;
using Game.Utils.Collections;
using SimpleJSON;

namespace Game.PlayerData
{
    public class Stage
    {
        private readonly Lock _lock;

        public event EventHandler<ActivateStageEventArgs> stageActivated;
        public event EventHandler<CompleteStageEventArgs> stageCompleted;

        public string Id { get; private set; }
        public int Number { get; private set; }
        public string DisplayName { get; private set; }
        public string BlueprintId { get; private set; }
        public int BlueprintVersion { get; private set; }
        public string thumbnailUrl { get; private set; }
        public Cost Cost { get; private set; }
        public int Grade { get; private set; }
        public Grades Grades { get; private set; }
        public List<IGameplayMechanicDefinition> Mechanics { get; private set; }
        public StageStats Stats { get; private set; }
        public StageState State { get; private set; }
        public Island Island { get; private set; }

        public bool AnimateActivated { get; set; }
        public bool AnimateActivatedDone { get; set; }
        public bool AnimateCompleted { get; set; }

        public Stage(Island island, JSONNode data)
        {
            Island = island;
            Id = data["id"].Value;
            Number = data["number"].AsInt;
            DisplayName = data["displayName"].Value;
            BlueprintId = data["blueprintId"].Value;
            BlueprintVersion = data["blueprintVersion"].AsInt;
            thumbnailUrl = data["thumbnailUrl"].Value;
            Cost = CostHelper.GetCost(data["cost"]);
            Grade = data["grade"].AsInt;
            var grades = data["grades"];
            // An empty "grades" array gives null; otherwise exactly the first three entries are
            // read into Grades.
            Grades = grades.Count == 0 ? null : new Grades(grades[0].AsInt, grades[1].AsInt, grades[2].AsInt);
            var mechanicFactory = new GameplayMechanicFactory();
            // Each child of "mechanics" becomes one definition through the factory.
            Mechanics = data["mechanics"].Childs.Select(mechanicFactory.CreateGameplayMechanicsDefinition).ToList();
            Stats = new StageStats(data["stats"]);
            // A missing or empty "state" value means Deactivated; other values go through
            // EnumUtils.Parse.
            State = string.IsNullOrEmpty(data["state"].Value) ? StageState.Deactivated : EnumUtils.Parse<StageState>(data["state"].Value, true);
            // A null lock means the stage is gated only by its island.
            _lock = LockHelper.GetLock(data["lock"]);
        }

        public bool IsLocked
        {
            get { return Island.IsLocked || (_lock != null && !LockService.Instance.IsUnlocked(_lock, null)); }
        }

        public bool HasConfiguredMechanics()
        {
            return Mechanics.Count > 0;
        }

        public bool IsComplete()
        {
            return State == StageState.Completed;
        }

        public void Activate()
        {
            // Cost is applied on every call; the method does not look at the current State.
            if (Cost != null)
                Cost.Apply();
            State = StageState.Activated;
            AnimateActivated = true;
            if (stageActivated != null)
                stageActivated(this, new ActivateStageEventArgs(this));
        }

        public void Complete()
        {
            bool firstTime = State != StageState.Completed;
            State = StageState.Completed;
            // Only a stage's first completion asks for the completion animation; repeat
            // completions set the flag false but still raise stageCompleted.
            AnimateCompleted = firstTime;
            if (stageCompleted != null)
                stageCompleted(this, new CompleteStageEventArgs(this));
        }

        public void SetGrade(int grade)
        {
            // Keeps the best grade: a stage at 2 that then scores 1 stays at 2.
            if (grade > Grade)
                Grade = grade;
        }

        public void SetStats(StageStats stats)
        {
            Stats = stats;
        }
    }
}
