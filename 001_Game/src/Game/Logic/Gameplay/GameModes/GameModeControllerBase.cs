/*
 * Base class for each mode controller. Its constructor hooks the controller onto the voxel
 * constructor's start, update, finish, voxel-placed and dispose events, and the dispose event
 * unhooks all five again. Subclasses override the Start, CustomUpdate, OnVoxelPlaced and Finish
 * hooks instead of subscribing themselves, so a mode's lifetime follows the constructor's event
 * sequence.
 */
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes {
    public abstract class GameModeControllerBase {
        protected readonly GameVoxelConstructor Constructor;

        public GameModeControllerBase(GameVoxelConstructor constructor, IGameplayMechanicDefinition definition) {
            GameplayMechanicDefinition = definition;
            GameMechanicName = definition.Name;
            Constructor = constructor;
            // Runs from the constructor, so a mode is live as soon as it is created, with no
            // separate registration call.
            AddListeners();
        }
        
        public IGameplayMechanicDefinition GameplayMechanicDefinition { get; private set; }
        public GameMechanics GameMechanicName { get; private set; }
        public int ExtraTimePercent { get { return GameplayMechanicDefinition.ExtraTimePercent; } }

        public abstract Color[] BackgroundColors { get; }

        private void OnStart() {
            Start();
        }

        private void OnUpdate() {
            CustomUpdate();
        }

        private void OnFinish() {
            Finish();
        }

        /// <summary>
        /// Only the constructor's dispose event detaches the handlers; Finish leaves them attached.
        /// </summary>
        private void OnDispose() {
            Removing();
        }

        protected virtual void Start() {
        }

        protected virtual void CustomUpdate() {
        }

        /// <summary>
        /// Subscribed directly as the event handler, so virtual dispatch reaches the subclass
        /// override.
        /// </summary>
        protected virtual void OnVoxelPlaced(VoxelController controller) {
        }

        protected virtual void Finish() {
        }

        private void AddListeners() {
            Constructor.OnStart += OnStart;
            Constructor.OnUpdate += OnUpdate;
            Constructor.OnFinish += OnFinish;
            Constructor.OnVoxelPlaced += OnVoxelPlaced;
            Constructor.OnDispose += OnDispose;
        }

        private void Removing() {
            Constructor.OnStart -= OnStart;
            Constructor.OnUpdate -= OnUpdate;
            Constructor.OnFinish -= OnFinish;
            Constructor.OnVoxelPlaced -= OnVoxelPlaced;
            Constructor.OnDispose -= OnDispose;
        }
    }
}
