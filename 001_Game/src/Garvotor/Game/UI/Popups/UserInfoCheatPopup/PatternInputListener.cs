/*
 * Watches single-finger taps, turns each finished tap into a screen quadrant, and passes it with a
 * shared buffer to the strategy whose Find matches Pattern. When that strategy's Apply returns
 * true, the user info popup opens at once and taps are ignored until it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;

namespace Garvotor.Game.UI.Popups.UserInfoCheatPopup
{
    public class PatternInputListener : MonoBehaviour
    {
        public PatternType Pattern;

        /// <summary>
        /// Half the screen size, used as the quadrant midlines: 1080x1920 gives 540 and 960. They
        /// are computed once in Awake, so later size changes keep the old midlines.
        /// </summary>
        private int _widthSize;
        private int _hightSize;
        /// <summary>
        /// Kept across taps and handed to the strategy on each one; the strategies clear it when a
        /// pattern completes.
        /// </summary>
        private List<Tuple<global::Game.UI.Popups.UserInfoCheatPopup.InputPosition, bool>> _inputPositionBuffer;
        private List<global::Game.UI.Popups.UserInfoCheatPopup.BasePatternStrategy> _patternStrategies;
        /// <summary>
        /// Set to false while the popup is open and back to true by OnClosed.
        /// </summary>
        private bool _enableInput;

        private void Awake()
        {
            _widthSize = Screen.width / 2;
            _hightSize = Screen.height / 2;
            _inputPositionBuffer = new List<Tuple<global::Game.UI.Popups.UserInfoCheatPopup.InputPosition, bool>>();
            _enableInput = true;
            InitStrategies();
        }

        private void Update()
        {
            if (ShouldRegisterTouchEvent())
            {
                ProcessTouch(CalculateTouchPosition());
            }
        }

        private void ProcessTouch(global::Game.UI.Popups.UserInfoCheatPopup.InputPosition calculateTouchPosition)
        {
            // First throws InvalidOperationException when no strategy matches Pattern. The two
            // strategies cover Z and ForwardAndBackZ.
            var shouldOpenCheatPopup = _patternStrategies.First(ps => ps.Find(Pattern))
                .Apply(_inputPositionBuffer, calculateTouchPosition);
            if (shouldOpenCheatPopup)
            {
                _enableInput = false;
                MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(global::Game.UI.Popups.UserInfoCheatPopup
                    .UserInfoCheatPopup.POPUP_NAME, OnClosed, UIPopupShowMode.SHOW_IMMEDIATELY);
            }
        }

        private void OnClosed(UIPopup popup, UIPopupResult result)
        {
            _enableInput = true;
        }

        private global::Game.UI.Popups.UserInfoCheatPopup.InputPosition CalculateTouchPosition()
        {
            return global::Game.UI.Popups.UserInfoCheatPopup.InputPositionExtensions.GetInputPosition(
                Input.GetTouch(0).position.x, _widthSize,
                Input.GetTouch(0).position.y, _hightSize);
        }

        private void InitStrategies()
        {
            _patternStrategies = new List<global::Game.UI.Popups.UserInfoCheatPopup.BasePatternStrategy>
            {
                new global::Game.UI.Popups.UserInfoCheatPopup.ZetBasePatternStrategy(),
                new global::Game.UI.Popups.UserInfoCheatPopup.ForwardAndBackZetPatternStrategy()
            };
        }

        private bool ShouldRegisterTouchEvent()
        {
            // Only a lone finger lifting counts, so multi-touch gestures and held touches are
            // ignored.
            return _enableInput && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended;
        }
    }
}
