/*
 * Drives the gameplay camera from touch input using a two-level rig. The object's own transform
 * turns the view sideways around the model, the child subSphere tilts it, and cam's field of view
 * sets the zoom. Each FixedUpdate, while the camera is enabled, one finger rotates the rig and
 * eases the pan back toward its origin, two fingers pan and pinch-zoom, and no fingers clear the
 * drag state inherited from Draggable. Awake builds the starting pose and stores it, so
 * CameraPositionReset can tween back to it through ResetCameraPosition. CameraRatio letterboxes a
 * camera's viewport on narrow screens.
 */
using Garvotor.Tweening;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Facades;
using Game.GameData;
using Game.Inputs;
using Game.Utils;
using UnityEngine;

namespace Game.Logic.Gameplay
{
    public class CameraController : Draggable
    {

        public Camera cam;

        private const int MAX_FOV = 75;
        private const int MIN_FOV = 25;
        /// <summary>
        /// Pan step at the pan threshold FOV; PanMovePositionRelativZoom scales it linearly by the
        /// current FOV.
        /// </summary>
        private const float CURRENT_MAX_MOVE = 0.02f;

        /// <summary>
        /// Bounds for Zoom's clamp; SetNormalMinMaxZoom sets them back to MIN_FOV and MAX_FOV and
        /// re-clamps the current FOV.
        /// </summary>
        public float currentMaxFOV = MAX_FOV;
        public float currentMinFOV = MIN_FOV;
        public float panFOVTreshold = 65;

        /// <summary>
        /// Pitch limits in degrees for subSphere's local z; Unity reads the -30 minimum back as 330
        /// in its 0–360 Euler range, which RotateVertical accounts for.
        /// </summary>
        private const int _maxVerticalRotation = 90;
        private const int _minVerticalRotation = -30;
        /// <summary>
        /// Field-of-view degrees per unit of zoom delta, so a pinch difference of 10 pixels changes
        /// the FOV by 1 degree.
        /// </summary>
        private const float zoomFactor = 0.1f;

        public Transform subSphere;
        public Transform HorizontalRotationTransform { get; set; }
        /// <summary>
        /// Read once in Awake; when true and HorizontalRotationTransform is assigned, horizontal
        /// rotation and the reset tween act on that transform instead of this one.
        /// </summary>
        private bool _isPlatformHorizontalRotationEnabled;
        public GameplayPanController PanController
        {
            get => _panController;
            // Assigning a controller also gives it a reference back to this camera.
            set
            {
                _panController = value;
                _panController.cameraController = this;
            }
        }
        private GameplayPanController _panController;
        public bool UserUsedCameraZoom { get; protected set; }
        public bool UserUsedCameraRotation { get; protected set; }
        /// <summary>
        /// Reads PanController directly, so a controller must be assigned before this is queried.
        /// </summary>
        public bool UserUsedCameraPan => PanController.UsedPan;
        
        private bool _cameraEnabled;

        /// <summary>
        /// Pose captured at the end of Awake's setup, used as the target of CameraPositionReset.
        /// </summary>
        public Quaternion sphereInitialRotation;
        public Quaternion subSphereInitialRotation;

        protected float rotationFactorX;
        protected float rotationFactorY;

        private const float STARTING_POSY = 1f;
        private const float STARTING_FOV = 30f;
        public ResetCameraPosition ResetConstructor;

        /// <summary>
        /// Rotation factors are set before any input arrives, and the starting pose is fully
        /// applied before it is stored as the reset target.
        /// </summary>
        private void Awake()
        {
            InitializeScrollParameters();
            InitializeRorationParameters();
            OnAwake();
            transform.localRotation = Quaternion.Euler(0, 60, 0);
            // subSphere's z rotation is the vertical angle; this reuses the STARTING_FOV value,
            // 30, as the starting pitch in degrees.
            subSphere.localRotation = Quaternion.Euler(0, 0, STARTING_FOV);
            cam.fieldOfView = STARTING_FOV;
            transform.localPosition = Vector3.up * STARTING_POSY;
            // With a pitch of 30, cam tilts to -10 + 30*10/90, about -6.7 degrees.
            RepositionCameraCenter();

            sphereInitialRotation = transform.localRotation;
            subSphereInitialRotation = subSphere.localRotation;

            isTouching = false;

            ResetConstructor = new ResetCameraPosition(subSphere, cam, gameObject);
            // Resets the FOV bounds to 25–75; the starting FOV of 30 lies inside them, so the
            // clamp leaves it unchanged.
            SetNormalMinMaxZoom();
            _cameraEnabled = true;
        }

        private void InitializeRorationParameters()
        {
            // Cached for the component's lifetime; AnimateToPosition and RotateHorizontal both
            // test this field.
            _isPlatformHorizontalRotationEnabled = AbstractFacade<FeatureService>.Instance.IsPlatformHorizontalRotationEnabled();
        }

        protected virtual void OnAwake()
        {
            UserUsedCameraZoom = false;
            UserUsedCameraRotation = false;
        }

        /// <summary>
        /// Only flips the input gate, unlike SetInputEnable, which also changes InputManager's
        /// default tag.
        /// </summary>
        public void SetCameraEnabled(bool enabled)
        {
            _cameraEnabled = enabled;
        }

        protected override void InitializeScrollParameters()
        {
            base.InitializeScrollParameters();
            // 0.15 degrees per unit of delta on both axes, so a delta of 100 turns the rig 15
            // degrees.
            rotationFactorX = 0.15f;
            rotationFactorY = rotationFactorX;
        }

        public void CameraPositionReset(float animationDuration = 0.7f)
        {
            // Tweens to the widest allowed FOV, currentMaxFOV, rather than the starting FOV of 30,
            // and needs _panController to be set.
            AnimateToPosition(currentMaxFOV, sphereInitialRotation, subSphereInitialRotation, animationDuration);
            _panController.AnimateBackToOrigin(animationDuration);
            LookingFromAbove();
        }

        protected void AnimateToPosition(float fov, Quaternion sphereRotation, Quaternion subSphereRotation, float animationDuration = 0.7f, Quaternion horizontalRotation= new Quaternion())
        {
            ResetConstructor.TweenPositionAction(animationDuration, fov, sphereRotation, subSphereRotation);
            // The horizontal tween runs only when the platform transform is in use; otherwise only
            // the sphere pose is tweened.
            if(_isPlatformHorizontalRotationEnabled && HorizontalRotationTransform != null)                
                TweenRotation.Begin(HorizontalRotationTransform.gameObject, animationDuration, horizontalRotation);
        }

        private void FixedUpdate()
        {
            // Input is polled here, so it is sampled at the physics step rate rather than once per
            // rendered frame.
            OnFixedUpdate();
        }

        protected virtual void OnFixedUpdate()
        {
            if (!IsInputEnabled())
                return;

            UpdateInput();
        }

        private void UpdateInput()
        {
            // One finger rotates, two fingers pan and zoom, and no fingers clear the gesture
            // flags; three or more touches do nothing and leave the flags as they were.
            if (Input.touchCount == 1)
            {
                UpdateRotation();
                UpdateAutoPanning();
            }
            else
            {
                if (Input.touchCount == 2)
                {
                    UpdatePanning();
                    UpdateZoom();
                }
                else if (Input.touchCount == 0)
                {
                    isTouching = false;
                    isDragging = false;
                }
            }
        }

        private void UpdatePanning()
        {
            if (_panController != null)
                _panController.UpdateInput();
        }

        private void UpdateAutoPanning()
        {
            // Passes the length of the finger's movement during this touch update as the amount to
            // move back toward the origin.
            if (_panController != null)
                _panController.MoveToOriginBy(Input.GetTouch(0).deltaPosition.magnitude);
        }

        private void UpdateZoom()
        {
            if (!isTouching)
            {
                isTouching = true;
            }

            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Nothing to do unless at least one finger moved.
            if (touchZero.phase != TouchPhase.Moved && touchOne.phase != TouchPhase.Moved)
                return;

            // Zooms only while at least one finger is above the bottom 20% of the screen.
            if (touchZero.position.y > Screen.height * 0.2f || touchOne.position.y > Screen.height * 0.2f)
            {
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
                // Positive when the fingers move closer: spacing shrinking from 200 to 190 pixels
                // gives +10, which widens the FOV by 1 degree, while spreading the fingers narrows
                // it.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                // Changes of 0.4 pixels or less are ignored, so tiny finger movements do not zoom.
                if (Mathf.Abs(deltaMagnitudeDiff) > 0.4f)
                    Zoom(deltaMagnitudeDiff);
            }
        }

        private void UpdateRotation()
        {
            Touch touchZero = Input.GetTouch(0);

            // The first one-finger frame records where the touch began, and the drag threshold is
            // measured from that point.
            if (!isTouching)
            {
                isTouching = true;
                initialTapPosition = touchZero.position;
            }

            // Touches in the bottom 20% of the screen never rotate.
            if (touchZero.position.y > ColorMenuHeight())
            {
                if (!isDragging)
                {
                    // Dragging starts once the finger has moved past InitialDragThreshold on
                    // either axis from the initial tap; that frame itself does not rotate.
                    if (System.Math.Abs(initialTapPosition.x - touchZero.position.x) > InitialDragThreshold
                        || System.Math.Abs(initialTapPosition.y - touchZero.position.y) > InitialDragThreshold)
                    {
                        isDragging = true;
                    }
                }
                else
                {
                    // After that, each axis rotates only when its normalized delta exceeds
                    // DragThreshold, and the vertical delta is negated before it reaches
                    // RotateVertical.
                    float deltaX = System.Math.Abs(NormalizePosition(touchZero).x) > DragThreshold ? NormalizePosition(touchZero).x : 0;
                    if (deltaX != 0)
                        UserInputRotateHorizontal(deltaX);

                    float deltaY = System.Math.Abs(NormalizePosition(touchZero).y) > DragThreshold ? NormalizePosition(touchZero).y : 0;
                    if (deltaY != 0)
                        RotateVertical(-deltaY);
                }
            }
        }

        private float ColorMenuHeight()
        {
            return Screen.height * 0.2f;
        }

        private void UpdateEditorInput()
        {
            float xMovement = 0;
            float yMovement = 0;

            if (Input.GetKey(KeyCode.A))
            {
                xMovement = -20;
            } else if (Input.GetKey(KeyCode.D)) {
                xMovement = 20;
            }

            if (Input.GetKey(KeyCode.W))
            {
                yMovement = -20;
            } else if (Input.GetKey(KeyCode.S)) {
                yMovement = 20;
            }

            if (xMovement != 0)
            {
                UserInputRotateHorizontal(xMovement);
            }
            if (yMovement != 0)
            {
                RotateVertical(yMovement);
            }

            if (Input.GetKey(KeyCode.Z))
            {
                Zoom(-2);
            } else if (Input.GetKey(KeyCode.X)) {
                Zoom(2);
            }
        }

        /// <summary>
        /// Marks the rotation as user-driven; calling RotateHorizontal directly does not set this
        /// flag.
        /// </summary>
        protected virtual void UserInputRotateHorizontal(float delta)
        {
            RotateHorizontal(delta);
            UserUsedCameraRotation = true;
        }

        public void RotateHorizontal(float delta)
        {
            // The platform transform is turned in the opposite direction from the one the rig
            // would turn for the same delta.
            if(_isPlatformHorizontalRotationEnabled && HorizontalRotationTransform != null)
                HorizontalRotationTransform.Rotate(0, delta * -rotationFactorX, 0, Space.World);
            else
                transform.Rotate(0, delta * rotationFactorX, 0, Space.World);
        }

        protected virtual void RotateVertical(float delta)
        {
            Vector3 rot = subSphere.transform.localRotation.eulerAngles;
            // Exits early when the pitch sits exactly at a limit and the delta pushes further past
            // it; the -30 minimum reads back as 330.
            if (rot.z == 360 + _minVerticalRotation && delta < 0)
                return;
            if (rot.z == _maxVerticalRotation && delta > 0)
                return;
            subSphere.Rotate(0, 0, delta * rotationFactorY, Space.World);

            // z comes back in [0, 360): values in (180, 330] are below the minimum and snap to
            // -30, and values in (90, 180) snap to 90. For example, z 335 with delta -50 rotates
            // by -7.5 to 327.5, which snaps to -30.
            rot = subSphere.transform.localRotation.eulerAngles;
            if (rot.z < _minVerticalRotation || (rot.z <= 360 + _minVerticalRotation && rot.z > 180))
            {
                rot.z = _minVerticalRotation;
            }
            if (rot.z > _maxVerticalRotation && rot.z < 180)
            {
                rot.z = _maxVerticalRotation;
            }
            subSphere.transform.localRotation = Quaternion.Euler(rot);

            RepositionCameraCenter();
            UserUsedCameraRotation = true;

            // Angles up to 180 count as viewing from above and the rest as from beneath; both
            // hooks are empty here for subclasses to fill.
            if (subSphere.localRotation.eulerAngles.z <= 180)
                LookingFromAbove();
            else
                LookingFromBeneath();
        }

        protected virtual void LookingFromAbove()
        {
        }

        protected virtual void LookingFromBeneath()
        {
        }

        protected void RepositionCameraCenter()
        {
            // Only for views from above: cam's pitch goes linearly from -10 at z 0 to 0 at z 90 (z
            // 45 gives -5), and views from beneath keep the last pitch.
            if (subSphere.localRotation.eulerAngles.z <= 180)
            {
                cam.transform.localRotation = Quaternion.Euler(
                Mathf.Min(0, Mathf.Max(-10, -10 + subSphere.localRotation.eulerAngles.z * 10 / _maxVerticalRotation))
                , -90, 0);
            }
        }

        private void Zoom(float delta, bool zoomFromInput = true)
        {
            // A delta of 10 adds 1 degree, then the result is clamped to
            // currentMinFOV..currentMaxFOV; passing false for zoomFromInput, as
            // SetNormalMinMaxZoom does, leaves the user-zoom flag alone.
            cam.fieldOfView += delta * zoomFactor;
            cam.fieldOfView = Mathf.Clamp(cam.fieldOfView, currentMinFOV, currentMaxFOV);
            if(zoomFromInput) UserUsedCameraZoom = true;
        }

        public void SetZoom(float zoomRatio)
        {
            // Maps a ratio of 0 to 75, 1 to 25 and 0.5 to 50; the result is not clamped to the
            // current bounds and does not set UserUsedCameraZoom.
            float newFov = MAX_FOV - (MAX_FOV-MIN_FOV) * zoomRatio;
            cam.fieldOfView = newFov;
        }

        public float PanMovePositionRelativZoom()
        {
            // Linear in FOV: 65 gives 0.02 and 32.5 gives 0.01.
            return cam.fieldOfView * CURRENT_MAX_MOVE / panFOVTreshold; 
        }

        public void SetNormalMinMaxZoom()
        {

            currentMinFOV = MIN_FOV;
            currentMaxFOV = MAX_FOV;
            Zoom(0, false);
        }

        private bool IsInputEnabled()
        {
            return _cameraEnabled;
        }

        public virtual void SetInputEnable(bool enable)
        {
            _cameraEnabled = enable;
            // Also enables or disables InputManager's default tag along with the camera.
            MonoBehaviourSingleton<InputManager>.Instance.SetDefaultTagEnabled(enable);
        }

        public Quaternion GetSphereRotation()
        {
            return gameObject.transform.localRotation;
        }

        public Quaternion GetSubSphereRotation()
        {
            return subSphere.localRotation;
        }

        public float GetCameraFov()
        {
            return cam.fieldOfView;
        }
    }

    [RequireComponent(typeof(UnityEngine.Camera))]
    public class CameraRatio : MonoBehaviour
    {
        private const float KEEP_ASPECT = 0.64285713f;

        void Start()
        {
            // On screens narrower than KEEP_ASPECT the viewport height becomes realAspect /
            // KEEP_ASPECT and is centred by offsetting y by half the removed height; wider screens
            // keep the full viewport. This runs only once, in Start.
            float realAspect = Screen.width / (float)Screen.height;

            float tempHeight = 1f - (realAspect / KEEP_ASPECT);
            tempHeight = tempHeight < 0 ? 0 : tempHeight;

            Rect r = new Rect(0f, tempHeight / 2, 1f, 1f - tempHeight);
            GetComponent<UnityEngine.Camera>().rect = r;
        }
    }
}
