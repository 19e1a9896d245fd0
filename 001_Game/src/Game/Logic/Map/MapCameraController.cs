/*
 * Drives a map camera from touch input. Dragging with one or two fingers scrolls the map with
 * momentum, a two-finger pinch zooms by changing orthographic size or field of view, and a camera
 * that leaves its scroll bounds is pushed back at a fixed speed. Scroll limits widen as the zoom
 * ratio falls: each extra limit is scaled by (1 - ZoomRatio), so at minimum size or FOV the full
 * extra range applies, and at maximum only the initial limits. An owner must call SetEnabled(true)
 * and then CameraUpdate on every update. CameraUpdate runs zoom before scroll, and scrolling is
 * skipped while a popup is active.
 */
using System;
using Garvotor.Extensions.Tweening.Tweens;
using Garvotor.TaskTriggers;
using Garvotor.Tweening;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Inputs;
using UnityEngine;

namespace Game.Logic.Map
{
    public class MapCameraController : Draggable
    {
        /// <summary>
        /// FOV and orthographic size bounds; ZoomRatio maps them to the range 0 to 1, and Zoom
        /// clamps to them.
        /// </summary>
        private const float MaxFov = 60;
        private const float MinFov = 35;
        private const float MaxSize = 12;
        private const float MinSize = 4.5f;
        /// <summary>
        /// While coasting, momentum is multiplied by this factor on every update.
        /// </summary>
        private const float MapDrag = 0.95f;
        private float _zoomFactor = 0.25f;
        /// <summary>
        /// Size change per pixel of pinch distance; the FOV factor above is used instead for
        /// perspective cameras.
        /// </summary>
        private float _zoomFactorOrthographic = 0.010f;
        /// <summary>
        /// Delta passed to Zoom on every idle update when auto reset is on: 5 × 0.25 gives 1.25
        /// degrees of FOV, or 0.05 of size, per update toward the maximum.
        /// </summary>
        private float _zoomResetSpeed = 5;
        private float _momentumX;
        private float _momentumY;
        private float _scrollFactor;
        private bool _wasOutOfBounds;
        private bool _isTouching;
        private Vector2 _initialTapPosition;
        public Camera Cam;
        private bool _autoResetZoom;
        private float _scrollTopExtraLimit;
        private float _scrollBotExtraLimit;
        private float _scrollLeftExtraLimit;
        private float _scrollRightExtraLimit;
        private float _initialScrollTopLimit;
        private float _initialScrollLeftLimit;
        private float _initialScrollRightLimit;
        private const float ElasticFactor = 0.8f;
        /// <summary>
        /// Extra room above the top limit that a drag may reach before the map pushes back.
        /// </summary>
        private const float ElasticMapOffset = 10f;
        private float _timeTouchingAndNoDragging;
        private bool _cameraEnabled;
        private string _screenName;
        private UIScreen _mainScreen;

        private float ScrollElasticTopLimit
        {
            get { return ScrollTopLimit + ElasticMapOffset; }
        }

        public float TopLimit
        {
            get { return ScrollTopLimit; }
        }

        public bool IsDragging
        {
            get { return isDragging; }
        }

        public bool IsMovingAutomatically
        {
            get; private set;
        }

        private float ScrollBotLimit
        {
            // Has no initial term, so at zoom ratio 1 the bottom limit is 0. An extra limit of -20
            // at ratio 0.5 gives -10.
            get { return _scrollBotExtraLimit * (1 - ZoomRatio); }
        }

        private float ScrollTopLimit {
            // An initial limit of 50 with an extra of 20 at ratio 0.25 gives 50 + 20 × 0.75 = 65.
            get { return  _initialScrollTopLimit + _scrollTopExtraLimit * (1 - ZoomRatio); }
        }

        private float ScrollLeftLimit
        {
            get { return _initialScrollLeftLimit + _scrollLeftExtraLimit * (1 - ZoomRatio); }
        }
        
        private float ScrollRightLimit
        {
            get { return _initialScrollRightLimit + _scrollRightExtraLimit * (1 - ZoomRatio); }
        }

        private bool IsOutOfBoundsTop
        {
            // The camera counts as out of bounds only once it is more than one unit above the top
            // limit.
            get { return Cam.transform.localPosition.y > ScrollTopLimit+1; }
        }

        private bool IsOutOfBoundsBottom
        {
            get { return Cam.transform.localPosition.y < ScrollBotLimit; }
        }

        private bool IsOutOfBoundsLeft
        {
            get { return Cam.transform.localPosition.x < ScrollLeftLimit; }
        }
        
        private bool IsOutOfBoundsRight
        {
            get { return Cam.transform.localPosition.x > ScrollRightLimit; }
        }

        private float ZoomRatio
        {
            get
            {
                // FOV 47.5 gives (47.5 - 35) / 25 = 0.5; orthographic size 8.25 gives 3.75 / 7.5 =
                // 0.5.
                if (Cam.orthographic)
                    return (Cam.orthographicSize - MinSize) / (MaxSize - MinSize);
                
                return (Cam.fieldOfView - MinFov) / (MaxFov - MinFov);
            }
        }

        public Vector3 Position
        {
            get { return Cam.transform.localPosition; }
        }

        private UIScreen MainScreen
        {
            get
            {
                // The screen is looked up by _screenName and cached; the lookup repeats while it
                // is still null.
                if (_mainScreen == null)
                    _mainScreen = MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen<UIScreen>(_screenName);
                return _mainScreen;
            }
        }

        #region Initialization
        public void Awake()
        {
            InitializeScrollParameters();
        }

        /// <summary>
        /// Each Vector2 holds left/bottom in x and right/top in y. A pair that is not given keeps
        /// its earlier value, which is 0 by default, and a null screen name falls back to the base
        /// building screen.
        /// </summary>
        public void Init(
            bool autoResetZoom,
            Vector2? scrollHorizontalLimits = null,
            Vector2? scrollVerticalExtraLimits = null,
            Vector2? scrollHorizontalExtraLimits = null,
            string screenName = null)
        {
            if (scrollHorizontalLimits.HasValue)
            {
                _initialScrollLeftLimit = scrollHorizontalLimits.Value.x;
                _initialScrollRightLimit = scrollHorizontalLimits.Value.y;
            }

            if (scrollVerticalExtraLimits.HasValue)
            {
                _scrollBotExtraLimit = scrollVerticalExtraLimits.Value.x;
                _scrollTopExtraLimit = scrollVerticalExtraLimits.Value.y;
            }

            if (scrollHorizontalExtraLimits.HasValue)
            {
                _scrollLeftExtraLimit = scrollHorizontalExtraLimits.Value.x;
                _scrollRightExtraLimit = scrollHorizontalExtraLimits.Value.y;
            }

            _autoResetZoom = autoResetZoom;
            _screenName = screenName ?? "BaseBuildingScreen";

        }
        #endregion

        #region Scroll Adjustments
        protected override void InitializeScrollParameters()
        {
            base.InitializeScrollParameters();
            // Scales drag speed by aspect ratio: a 1080×1920 portrait screen gives 0.005 × 1920 /
            // 1080 ≈ 0.0089.
            _scrollFactor = 0.005f * Screen.height / Screen.width;
        }

        public void UpdateLimits(float topLimit)
        {
            _initialScrollTopLimit = topLimit;
        }
        #endregion

        #region Scroll Logic
        private bool IsScrollAvailable()
        {
            return !MonoBehaviourSingleton<UIManager>.Instance.AnyPopupActive;
        }

        private bool IsZoomAvailable()
        {
            // Zoom needs the main screen to be found, the default input tag to be enabled and no
            // popup to be open.
            if (MainScreen != null)
                return MonoBehaviourSingleton<InputManager>.Instance.IsDefaultTagEnabled && !MonoBehaviourSingleton<UIManager>.Instance.AnyPopupActive;
            else
                return false;
        }

        /// <summary>
        /// Each axis delta is capped so the move stops at the limit it heads toward. If the camera
        /// is already past that limit, the cap turns negative and snaps it back: at y 12 with a top
        /// limit of 10, a non-elastic deltaY of 0.5 becomes Min(0.5, -2) = -2.
        /// </summary>
        private void ScrollMap(float deltaX, float deltaY, bool elastic = true)
        {
            Vector3 newPos = Cam.transform.localPosition;

            float finalDeltaY = 0;
            if (deltaY < 0f)
                finalDeltaY = Math.Max(deltaY, ScrollBotLimit - newPos.y);
            else if (deltaY > 0f)
            {
                if (elastic)
                    finalDeltaY = Math.Min(deltaY, ScrollElasticTopLimit - newPos.y);
                else
                    finalDeltaY = Math.Min(deltaY, ScrollTopLimit - newPos.y);
            }

            float finalDeltaX = 0;
            if (deltaX < 0f)
                finalDeltaX = Math.Max(deltaX, ScrollLeftLimit - newPos.x);
            else if (deltaX > 0f)
                finalDeltaX = Math.Min(deltaX, ScrollRightLimit - newPos.x);


            
            // Translate with no Space argument moves along the camera's own axes.
            Cam.transform.Translate(finalDeltaX, finalDeltaY, 0f);
        }

        /// <summary>
        /// Only y is capped, at the top limit; z is kept. IsMovingAutomatically stays true until
        /// the tween finishes.
        /// </summary>
        public void ScrollTo(float posY, Action onScrollFinish, float duration, bool forceXToZero, float posX = 0.0f) {

            IsMovingAutomatically = true;

            Vector3 targetPosition = Cam.transform.localPosition;

            targetPosition.x = forceXToZero ? 0.0f : posX;

            targetPosition.y = Math.Min(ScrollTopLimit, posY);

            TweenPosition.Begin(Cam.gameObject, duration, targetPosition).SetOnFinished(()=>OnAutomaticMovingCameraFinished(onScrollFinish));

        }

        public void ScrollTo(UnityEngine.Vector2 target, float duration, Action onScrollFinish) {
            ScrollTo(target.y,onScrollFinish,duration,false,target.x);
        }

        private void TweenCameraZoom(float zoomRatio, float duration)
        {
            if (Cam.orthographic)
            {
                // This is the inverse of ZoomRatio: ratio 0.5 gives 7.5 × 0.5 + 4.5 = 8.25.
                var targetSize = (MaxSize - MinSize) * zoomRatio + MinSize;
                TweenOrthographicSize.Begin(Cam.gameObject, duration, targetSize);
            }
            else
            {
                var targetFov = (MaxFov - MinFov) * zoomRatio + MinFov;
                TweenFieldOfView.Begin(Cam.gameObject, duration, targetFov);
            }
        }

        private void TweenCameraToMaxZoom(float duration)
        {
            TweenCameraZoom(1.0f, duration);
        }

        public void SetCameraPosition(Vector3 position)
        {
            Cam.transform.localPosition = position;
        }
        
        public void SetCameraPosition(float x, float y)
        {
            Cam.transform.localPosition = new Vector3(x, y, Cam.transform.localPosition.z);
        }

        private void OnAutomaticMovingCameraFinished(Action callback)
        {
            IsMovingAutomatically = false;
            if (callback != null) callback();
        }

        private void UpdateEditorScroll()
        {

        }

        /// <summary>
        /// While a finger drags, momentum follows the finger. Once released, the camera either
        /// returns from out of bounds at a fixed speed or coasts with decaying momentum.
        /// </summary>
        private void UpdateScroll()
        {
            UpdateEditorScroll();

            if (!IsPressingAny())
            {
                // Releasing clears the base class flags but keeps the momentum, so the map keeps
                // coasting.
                isTouching = false;
                isDragging = false;
            }
            else if (Input.touchCount == 1 || Input.touchCount == 2)
            {
                Touch touch = Input.GetTouch(0);

                if (!isTouching)
                {
                    _timeTouchingAndNoDragging = 0.0f;
                    isTouching = true;
                    initialTapPosition = touch.position;
                }

                // Deltas within DragThreshold count as zero, so a resting finger jitter does not
                // scroll.
                float deltaX = Math.Abs(NormalizePosition(touch).x) <= DragThreshold ? 0 : NormalizePosition(touch).x;
                float deltaY = Math.Abs(NormalizePosition(touch).y) <= DragThreshold ? 0 : NormalizePosition(touch).y;

                if (!isDragging)
                {
                    // A drag begins only once a delta exceeds InitialDragThreshold. Until then,
                    // the hold time grows by fixedDeltaTime on each call, and after more than 0.1
                    // s any coasting momentum is stopped: with a fixed step of 0.02 this takes six
                    // calls.
                    var dragged = Math.Abs(deltaY) > InitialDragThreshold || Math.Abs(deltaX) > InitialDragThreshold;
                    if (dragged)
                        isDragging = true;
                    else
                    {
                        _timeTouchingAndNoDragging += Time.fixedDeltaTime;
                        
                        if(_timeTouchingAndNoDragging > 0.1f)
                        {
                            _momentumY = 0;
                            _momentumX = 0;
                        }
                    }
                }
                else
                {

                    if (Math.Abs(NormalizePosition(touch).y) > DragThreshold)
                        _momentumY = -deltaY * _scrollFactor;
                    
                    if (Math.Abs(NormalizePosition(touch).x) > DragThreshold)
                        _momentumX = -deltaX * _scrollFactor;
                    
                    // Vertical movement is damped once the camera is above the top limit.
                    ScrollMap(_momentumX, _momentumY * GetMapScrollElasticFactorY());
                }
            }

            if (!isDragging)
            {
                // Bounds are checked only while not dragging. Fixed return speeds replace the
                // momentum, and elastic limits apply, so the top return is capped by the elastic
                // limit.
                if (IsScrollOutOfBounds())
                {
                    OnOutOfBounds();
                    UpdateMomentumByBounds();
                    ScrollMap(_momentumX, _momentumY);
                }
                else if (_momentumX != 0 || _momentumY != 0)
                {
                    // Coasting uses the hard top limit and decays the momentum afterwards.
                    ScrollMap(_momentumX, _momentumY, false);
                    ReduceMomentum();
                }
            }
        }
        
        private bool IsPressingAny()
        {
            // Input.anyKey also reports held mouse buttons, so a mouse press counts as touching.
            return Input.touchCount != 0 || Input.anyKey;
        }
        
        private void UpdateMomentumByBounds()
        {
            // The assignments run in order, so bottom overrides top and right overrides left when
            // both hold.
            _momentumY = IsOutOfBoundsTop ? -0.3f : _momentumY;
            _momentumX = IsOutOfBoundsLeft ? 0.3f : _momentumX;
            _momentumX = IsOutOfBoundsRight ? -0.3f : _momentumX;
            _momentumY = IsOutOfBoundsBottom ? 0.1f : _momentumY;
        }

        private void ReduceMomentum()
        {
            // A momentum of 0.1 falls below 0.05 after 14 decays (0.1 × 0.95^14 ≈ 0.049) and is
            // then zeroed.
            _momentumY = _momentumY * MapDrag;
            if (Math.Abs(_momentumY) < 0.05f)
                _momentumY = 0;
            
            _momentumX = _momentumX * MapDrag;
            if (Math.Abs(_momentumX) < 0.05f)
                _momentumX = 0;
        }

        private bool IsScrollOutOfBounds()
        {
            return IsOutOfBoundsTop || IsOutOfBoundsBottom || IsOutOfBoundsLeft || IsOutOfBoundsRight;
        }

        private void OnOutOfBounds()
        {
            // The flag is raised only while the triggers are checked, so triggers see it only
            // during this call; this happens on each out-of-bounds update.
            SessionFlags.SetFlag("mapHint", true);
            TaskTriggersService.Instance.CheckTriggers();
            SessionFlags.SetFlag("mapHint", false);
        }

        private float GetMapScrollElasticFactorY()
        {
            if (IsOutOfBoundsTop)
            {
                // This applies only above the top limit plus one. At three units above the top
                // limit, the factor is 0.8 - 3 / 10 = 0.5.
                return ElasticFactor - (Cam.transform.localPosition.y - ScrollTopLimit) /
                      (ScrollElasticTopLimit - ScrollTopLimit);
            }

            return 1;
        }
        #endregion

        #region Public
        public void CameraUpdate()
        {
            // Zoom runs first, so this update's scroll limits use the zoom ratio it just set.
            if (!_cameraEnabled)
                return;

            
            UpdateZoom();

            if (IsScrollAvailable())
            {
                UpdateScroll();
            }
        }

        public void SetEnabled(bool cameraEnabled)
        {
            _cameraEnabled = cameraEnabled;
        }

        private void UpdateZoom()
        {
            if (!IsZoomAvailable())
                return;

            // Pinch needs exactly two touches; the same two touches also scroll through
            // UpdateScroll.
            if (Input.touchCount == 2)
            {
                if (!_isTouching)
                {
                    _isTouching = true;
                }

                var touchZero = Input.GetTouch(0);
                var touchOne = Input.GetTouch(1);

                // Both fingers moving the same vertical way is read as a two-finger drag, so zoom
                // is skipped.
                if (touchZero.deltaPosition.y > 0 && touchOne.deltaPosition.y > 0 ||
                    touchZero.deltaPosition.y < 0 && touchOne.deltaPosition.y < 0)
                {
                    return;
                }

                var touchZeroLastPos = touchZero.position - touchZero.deltaPosition;
                var touchOneLastPos = touchOne.position - touchOne.deltaPosition;

                var previousDelta = (touchZeroLastPos - touchOneLastPos).magnitude;
                var currentMagnitude = (touchZero.position - touchOne.position).magnitude;

                //distance represents the distance between the fingers, an increase means a zoom out
                var distance = previousDelta - currentMagnitude;

                // Fingers moving from 300 to 280 px apart give a distance of 20, which is +5
                // degrees of FOV or +0.2 of size.
                if(Mathf.Abs(distance) > DragThreshold)
                    Zoom(distance);
            }
            else if (!IsPressingAny())
            {
                _isTouching = false;
                // With nothing pressed, auto reset zooms out on each update until the clamp is
                // reached. Momentum is then set toward the bounds, because a rising zoom ratio
                // shrinks the limits.
                if(_autoResetZoom)
                    Zoom(_zoomResetSpeed);
                UpdateMomentumByBounds();
            }
        }

        protected virtual void Zoom(float delta)
        {
            if (Cam.orthographic)
            {
                // Clamped after each change, which keeps ZoomRatio between 0 and 1.
                Cam.orthographicSize += delta * _zoomFactorOrthographic;
                if (Cam.orthographicSize > MaxSize)
                {
                    Cam.orthographicSize = MaxSize;
                }
                else if (Cam.orthographicSize < MinSize)
                {
                    Cam.orthographicSize = MinSize;
                }
            }
            else
            {
                Cam.fieldOfView += delta * _zoomFactor;
                if (Cam.fieldOfView > MaxFov)
                {
                    Cam.fieldOfView = MaxFov;
                }
                else if (Cam.fieldOfView < MinFov)
                {
                    Cam.fieldOfView = MinFov;
                }
            }
        }

        /// <summary>
        /// A ratio of 0 gives the minimum and 1 the maximum; TweenCameraZoom does not clamp the
        /// value.
        /// </summary>
        public void ZoomTo(float targetZoomRatio, float duration)
        {
            TweenCameraZoom(targetZoomRatio, duration);
        }
        #endregion
    }
}
