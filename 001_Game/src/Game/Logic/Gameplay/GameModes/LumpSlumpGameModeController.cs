/*
 * Runs the lump slump mode. A timer switches the constructor's node views between shown and
 * hidden, using VisibleTime and HiddenTime as the phase lengths. Each switch plays a lump_in or
 * lump_out sound.
 */
using Garvotor.Sound;
using Garvotor.Utils;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes {
    public class LumpSlumpGameModeController : GameModeControllerBase {
        private readonly float _visibleTime;
        private readonly float _hiddenTime;

        private float _remainingTime;
        /// <summary>
        /// Current phase, flipped only by ShowNodes and HideNodes.
        /// </summary>
        private bool _visible;

        public LumpSlumpGameModeController(GameVoxelConstructor constructor, LumpSlumpDefinition definition) : base(constructor, definition) {
            _visibleTime = definition.VisibleTime;
            _hiddenTime = definition.HiddenTime;
        }

        public override Color[] BackgroundColors {
            get { return new[] { ColorUtils.Create(255, 164, 0), ColorUtils.Create(220, 0, 255) }; }
        }

        protected override void Start() {
            Debug.Log("Start lump slump mode");
            // The mode starts in the visible phase without calling ShowNodes, so no sound plays at
            // start.
            _remainingTime = _visibleTime;
            _visible = true;
        }

        protected override void CustomUpdate() {
            // Example: with VisibleTime 5 and HiddenTime 2, the nodes hide after about 5 s,
            // reappear 2 s later, and repeat. The phase length is reset before this frame's delta
            // is subtracted.
            if (_remainingTime <= 0) {
                if (_visible) {
                    _remainingTime = _hiddenTime;
                    HideNodes();
                } else {
                    _remainingTime = _visibleTime;
                    ShowNodes();
                }
            }
            _remainingTime -= Time.deltaTime;
        }

        protected override void OnVoxelPlaced(VoxelController controller) {
        }

        protected override void Finish() {
            Debug.Log("Finish lump slump mode");
        }
        
        private void ShowNodes() {
            _visible = true;
            Constructor.ShowNodesView();
            // Loads the clip from Resources on every switch.
            SoundManager.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + "lump_in"), 1f);
        }

        private void HideNodes() {
            _visible = false;
            Constructor.HideNodesView();
            SoundManager.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + "lump_out"), 1f);
        }
    }
}
