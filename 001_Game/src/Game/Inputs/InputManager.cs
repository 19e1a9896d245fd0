/*
 * Turns press and release calls from ClickeableGameObject instances into taps and holds. A target
 * is accepted only when one of its tags is in the enabled tag list, which starts with just the
 * default tag. MouseDown records the press and its time. Update watches a lone pressed target for
 * movement, or for being held past TimeHold. MouseUp fires a tap when the press was short and was
 * not turned into a drag or hold. Drag and hold clear the pressed targets, which is how the later
 * release is kept from tapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Game.Utils;

namespace Game.Inputs
{
    using UnityEngine;

    public class InputManager : Garvotor.Utils.MonoBehaviourSingleton<InputManager>
    {
        public const string DEFAULT_TAG = "default";
        private List<string> _inputEnabledTags;

        protected override void Initialize()
        {
            // Both collections must exist before ResetInputFilterTags runs, since it clears and
            // fills the tag list.
            _targets = new Dictionary<int, ClickeableGameObject> ();
            _inputEnabledTags = new List<string>();
            
            ResetInputFilterTags();
        }

        private bool CanInteract(ClickeableGameObject target)
        {
            // A target whose tags share nothing with the enabled list, including one with no tags,
            // is ignored for both press and release.
            if (!_inputEnabledTags.Intersect(target.Tags).Any())
                return false;

            return true;
        }

        public bool IsDefaultTagEnabled
        {
            get
            {
                var result = _inputEnabledTags.Contains(DEFAULT_TAG);
                return result;
            }
        }

        public void EnableTag(string filter)
        {
            // Duplicate adds are skipped, so one DisableTag call fully removes a tag.
            if (_inputEnabledTags.Contains(filter))
            {
                return;
            }

            _inputEnabledTags.Add(filter);
        }

        public void DisableTag(string filter)
        {
            if (!_inputEnabledTags.Contains(filter))
            {
                return;
            }

            _inputEnabledTags.Remove(filter);
        }

        public void SetDefaultTagEnabled(bool enable)
        {
            if (enable)
            {
                EnableTag(DEFAULT_TAG);
            }
            else
            {
                DisableTag(DEFAULT_TAG);
            }

        }

        public void ResetInputFilterTags()
        {
            _inputEnabledTags.Clear();

            // Leaves only the default tag and drops any tags added through EnableTag.
            _inputEnabledTags.Add(DEFAULT_TAG);
        }

        public event EventHandler<EventArgs> OnTap;
        public event EventHandler<EventArgs> OnMouseDown;

        #region Handling of Touch and Hold (for framework UI)

        private const float MinDragDistance = 10.0f;
        private const float DragMinTime = 4.0f; // ignored right now

        private ClickeableGameObject _currentTarget;

        private const float TimeHold = 0.2f;
        private float _timeDown = 0;
        private float _elapsedTime;
        private bool _isDragging = false;

		/// <summary>
		/// When false, a second touch on screen cancels the press timer in Update.
		/// </summary>
		private bool _multipleTouchesCanTap;

        #endregion

        #region Multiple clickeables at "the same time" handling

        private Dictionary<int, ClickeableGameObject> _targets;

        public void MouseDown(ClickeableGameObject target)
        {
            if (!CanInteract(target)) 
                return;

            if (OnMouseDown != null)
                OnMouseDown(this, new EventArgs());
            _isDragging = false;

            // Keyed by instance ID, so pressing the same object again replaces its entry instead
            // of adding one.
            int instanceID = target.GetInstanceID();
            if(!_targets.ContainsKey(instanceID))
                _targets.Add(instanceID, target);
            else
                _targets[instanceID] = target;

            // Hold and drag tracking follow a press only when it is the sole registered target. A
            // second press sets this to null, and Update then does nothing.
            _currentTarget = _targets.Count == 1 ? target : null;

            _timeDown = Time.fixedTime;
            _elapsedTime = 0;
        }

        public void MouseUp(ClickeableGameObject target)
        {
            if (!CanInteract(target)) return;


            if (_targets.ContainsKey(target.GetInstanceID()))
            {
                if (!_isDragging)
                {
                    // A press time reset to 0 by Update makes this difference the whole fixedTime.
                    // That exceeds TimeHold once the game has run 0.2 s, so a cancelled press does
                    // not tap.
                    if (Time.fixedTime - _timeDown < TimeHold)
                    {
                        if (!IsTouchingUI())
                        {
                            if (OnTap != null)
                                OnTap(this, new EventArgs());

                            _targets[target.GetInstanceID()].OnTap();
                        }
                    }
                    else
                    {
                        Debug.LogFormat("Too LONG tap (timeDown: {0} - touchesAmount: {1} - target: {2} - elapsedTime: {3})", _timeDown, _targets.Count, target.gameObject.name, _elapsedTime);
                    }
                }
                // The entry is removed whether or not a tap fired.
                _targets.Remove(target.GetInstanceID());
            }

            if (_currentTarget == target)
            {
                _currentTarget = null;
            }

            _timeDown = 0;
            _isDragging = false;
        }

        protected Vector2 NormalizePosition(Touch touch)
        {
            /*
				* normalize the delta with the current framerate
				*/
            float factor = Time.deltaTime / touch.deltaTime;
            // A zero touch deltaTime makes the ratio NaN or infinite, so the movement is then used
            // unscaled.
            if (float.IsNaN(factor) || float.IsInfinity(factor))
            {
                factor = 1;
            }

            // Scales the touch movement to this frame, so a delta of 6 with a factor of 2 gives
            // 12, which is past MinDragDistance.
            return touch.deltaPosition * factor;
        }

        /// <summary>
        /// Drops every press without firing a tap or hold, so releases that arrive later find no
        /// registered target.
        /// </summary>
        public void ReleaseAllTouches()
        {
            _targets.Clear();
            _currentTarget = null;
            _timeDown = 0;
            _isDragging = false;
            _elapsedTime = 0;
        }

        public void Update()
        {
            if (_currentTarget == null)
            {
                return;
            }

            if (_timeDown > 0)
            {
                // Touching UI, or extra touches when they are not allowed, cancels the timer. That
                // blocks both the hold below and a tap on release.
                if (shouldResetTimeDown())
                {
                    _timeDown = 0;
                }
                else
                {
                    if (Input.touchCount == 1)
                    {
                        Touch touch = Input.GetTouch(0);
                        var normalized = this.NormalizePosition(touch);

                        // A single-touch movement above 10 on either axis becomes a drag. Clearing
                        // the targets means the release fires no tap.
                        if (Math.Abs(normalized.x) > MinDragDistance || Math.Abs(normalized.y) > MinDragDistance)
                        {
                            _timeDown = 0;
                            _isDragging = true;

                            _targets.Clear();
                        }
                    }
                }

                // Still pressed past TimeHold with no drag, so the hold fires once and everything
                // is cleared, which makes the release ignored.
                if ((_timeDown != 0) && (Time.fixedTime - _timeDown > TimeHold) && !_isDragging)
                {
                    _currentTarget.OnHold();

                    _isDragging = false;
                    _currentTarget = null;

                    _targets.Clear();

                    _timeDown = 0;
                }
            }

            // Adds the fixed step once per Update call while a target is tracked. The value is
            // only reported in the long-tap log.
            _elapsedTime += Time.fixedDeltaTime;
        }

        private bool shouldResetTimeDown()
        {
            if (IsTouchingUI())
            {
                return true;
            }

            if (!this._multipleTouchesCanTap && Input.touchCount > 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false here. Subclasses can override it to cancel presses and taps over UI.
        /// </summary>
        protected virtual bool IsTouchingUI()
        {
            return false;
        }
        public void enableMultplePointersTap()
        {
            _multipleTouchesCanTap = true;
        }

        public void disableMultiplePointersTap()
        {
            _multipleTouchesCanTap = false;
        }

        #endregion
    }
}
