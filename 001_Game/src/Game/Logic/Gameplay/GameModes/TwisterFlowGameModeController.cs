/*
 * Game mode that spins the gameplay camera horizontally while the constructor is playing, at a
 * speed that drifts toward random targets. Every StepDuration seconds, a step moves the speed part
 * of the way to the current target. After ChangeRotationSteps steps, a new target is drawn with a
 * random magnitude between the minimum and maximum and a random sign.
 */
using Garvotor.Utils;
using Game.Facades;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes {
    public class TwisterFlowGameModeController : GameModeControllerBase {
        private readonly TwisterFlowDefinition _definition;
        private float _speed;
        private float _targetSpeed;
        private float _stepRemainingTime;
        private int _stepsToChange;

        public TwisterFlowGameModeController(GameVoxelConstructor constructor, TwisterFlowDefinition definition) : base(constructor, definition) {
            _definition = definition;
        }

        public override Color[] BackgroundColors {
            get { return new[] { ColorUtils.Create(0, 160, 120), ColorUtils.Create(190, 255, 90) }; }
        }

        protected override void Start() {
            Debug.Log("Start twister flow mode");
            _speed = 0f;
            _stepsToChange = 0;
            // With zero remaining time, the first playing frame takes a step at once.
            _stepRemainingTime = 0f;
        }

        protected override void CustomUpdate() {
            // While not playing, both the step timer and the rotation stop, but the current speed
            // is kept.
            if (!Constructor.IsPlaying) {
                return;
            }
            _stepRemainingTime -= Time.deltaTime;
            if (_stepRemainingTime <= 0f) {
                _stepRemainingTime = _definition.StepDuration;
                NextStep();
            }
            AbstractFacade<GameplayFacade>.Instance.GetCamera().RotateHorizontal(_speed * Time.deltaTime);
        }

        private void NextStep() {
            if (_stepsToChange <= 0) {
                // Max(1, ...) keeps the divisor below positive even when the definition gives zero
                // or fewer steps.
                _stepsToChange = Mathf.Max(1, _definition.ChangeRotationSteps);
                float speed = Random.Range(_definition.MinSpeedRotation, _definition.MaxSpeedRotation);
                _targetSpeed = Random.value < 0.5f ? -speed : speed;
            }
            // Dividing by the steps left makes the last step land exactly on the target. For
            // example, going from 0 to 8 over 4 steps, the speed reads 2, 4, 6, 8.
            _speed += (_targetSpeed - _speed) / _stepsToChange;
            _stepsToChange--;
        }

        protected override void Finish() {
            Debug.Log("Finish twister flow mode");
            _speed = 0f;
        }
    }
}
