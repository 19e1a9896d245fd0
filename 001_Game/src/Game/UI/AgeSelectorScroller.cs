/*
 * Runs a horizontal age picker. A small pool of TextMeshPro labels sits in a container that can be
 * dragged, tapped or moved by two buttons. Labels that scroll off one end are moved to the other
 * end and given the next age, so ages 1 to 150 need only a few objects. Drags move the container
 * directly; a release, a tap or a button press sets a start and a target x that Update eases
 * between along an animation curve, with each target snapped to a 115 px slot and clamped to the
 * age range. After each move the labels are recycled and restyled, and the label nearest the
 * centre sets the selected age.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Game.UI.Utils;
using TMPro;

namespace Game.UI
{
    public class AgeSelectorScroller : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler
    {
        #region Private constants
        /// <summary>
        /// Width of one slot: labels sit this far apart, and RoundNum snaps container targets to
        /// multiples of it.
        /// </summary>
        private const int TEXT_MARGIN_PIXELS = 115;
        private const int START_DEFAULT_AGE = 5;

        private const int MIN_AGE = 1;
        private const int MAX_AGE = 150;
        private const int MAX_AGE_FONT = 70;

        private const float MOUSE_SPEED = 2.5f;
        private const float TOUCH_SPEED = 7.5f;
        /// <summary>
        /// MAX_TOUCHING_SPEED caps each drag step in pixels; MAX_ROULETTE_SPEED caps, in slots, how
        /// far a release can fling the container.
        /// </summary>
        private const float MAX_TOUCHING_SPEED = 7f;
        private const float MAX_ROULETTE_SPEED = 20f;

        /// <summary>
        /// The '-' label is an extra slot in the sequence; while it is centred, GetSelectedAge
        /// returns INVALID_AGE.
        /// </summary>
        private const string INVALID_AGE_SIGN = "-";
        private const int INVALID_AGE = 0;

        /// <summary>
        /// The ages on either side of the '-' slot: 12 to its left and 13 to its right.
        /// </summary>
        private const int LEFT_TO_INVALID_AGE = 12;
        private const int RIGHT_TO_INVALID_AGE = 13;
        #endregion

        public AnimationCurve translateLerpingCurve;
        public Color SelectedAgeColor;
        public Color UnselectedAgeColor;

        public Transform Container;
        public List<TextMeshProUGUI> GoAgeTexts;
        public LongClickButton RightBtn;
        public LongClickButton LeftBtn;

        private RectTransform _containerRT;
        /// <summary>
        /// Keyed by GameObject name, so label names must be unique; a repeated name keeps only the
        /// last RectTransform.
        /// </summary>
        private Dictionary<string, RectTransform> _ageTextsRT;

        private int _currentSelectedAge;
        private bool _invalidAgeSelected;

        /// <summary>
        /// Multiplies the lerp timer. It is 1 after a drag release, so a move takes about 0.95 s,
        /// and 2 after a tap, a button press or the tutorial scroll, about 0.475 s.
        /// </summary>
        private float _speedLerping = 1f;
        private float _onDraggingDeltaX;

        private Vector2 _lerpingFromPos = Vector2.zero;
        private Vector2 _lerpingToPos = Vector2.zero;
        private bool _onMoveScrollbarLerping = false;
        /// <summary>
        /// Container x at which labels were last recycled. Once the container is 114 px or more
        /// away from it, one label moves to the other end and this value shifts by a slot.
        /// </summary>
        private float _containerPrevStationaryPos;
        private float _timerContainerAutomaticMove;

        /// <summary>
        /// _tutorialAnimating keeps Update moving the container during the tutorial scroll;
        /// _hasDoneAnimation stays false until that scroll ends and gates every pointer handler.
        /// </summary>
        private bool _tutorialAnimating;
        private bool _hasDoneAnimation;

        /// <summary>
        /// Values match the sign passed to GetNewAgeText: RIGHT (+1) produces the next higher age
        /// and LEFT (-1) the next lower one.
        /// </summary>
        private enum SwipeDirection
        {
            RIGHT = 1,
            LEFT = -1
        }

        #region Init
        private void Start()
        {
            _containerRT = Container.GetComponent<RectTransform>();
            // The starting x is the reference point for recycling; the labels are laid out with
            // age 5 centred here.
            _containerPrevStationaryPos = _containerRT.anchoredPosition.x;
            _currentSelectedAge = START_DEFAULT_AGE;
            
            // ChangeAge(-1) moves the container one slot left, which centres the next higher age;
            // LeftBtn does the opposite.
            RightBtn.Initialize(() => ChangeAge(-1));
            LeftBtn.Initialize(() => ChangeAge(1));

            InitTextsRectTransformDictionary();
            InitAgesByDefault();
            SetTextsStyles();
            InitLerpingVectors();
        }
        
        private void InitTextsRectTransformDictionary()
        {
            _ageTextsRT = new Dictionary<string, RectTransform>();

            foreach (TextMeshProUGUI txt in GoAgeTexts)
            {
                _ageTextsRT[txt.name] = txt.GetComponent<RectTransform>();
            }
        }
        
        private void InitAgesByDefault()
        {
            // Fills the pool outward from the middle label, with lower ages at lower indices.
            // Example with five labels: indices 0 to 4 get 3, 4, 5, 6, 7.
            int middle = GoAgeTexts.Count/2;
            GoAgeTexts[middle].text = _currentSelectedAge.ToString();

            for (int i = 0; i < middle; i++)
            {
                GoAgeTexts[middle - 1 - i].text = (_currentSelectedAge - 1 - i).ToString();
                GoAgeTexts[middle + 1 + i].text = (_currentSelectedAge + 1 + i).ToString();            
            }
        }

        private void InitLerpingVectors()
        {
            // Both lerp ends keep the container's current y, so later code that sets only the
            // target x changes nothing vertically.
            _lerpingFromPos.y = _containerRT.anchoredPosition.y;
            _lerpingToPos.y = _containerRT.anchoredPosition.y;
        }
        #endregion

        public void StartScrollAnimation()
        {
            _lerpingFromPos = _containerRT.anchoredPosition;
            // The target is 8 × 115 = 920 px left of the snapped x. Eight slots from 5 pass 6 to
            // 12 and then the '-' slot, so the tutorial ends with '-' centred and the age counted
            // as invalid.
            var endedPosOnRightestPos = RIGHT_TO_INVALID_AGE - START_DEFAULT_AGE;
            _lerpingToPos.x = RoundNum(_containerRT.anchoredPosition.x) - GetPositionInPixels(endedPosOnRightestPos, 0);
            _tutorialAnimating = true;
            
            ClampLerpingPositions();
            ResetScrollbarData();
        }

        /// <summary>
        /// Pixel offset of (from - to) slots; for example (5, 1) gives 4 × 115 = 460.
        /// </summary>
        private int GetPositionInPixels(int from, int to)
        {
            return (from - to) * TEXT_MARGIN_PIXELS;
        }

        private void TurnOnUserInteraction()
        {
            RightBtn.SetInteractable(true);
            LeftBtn.SetInteractable(true);
            _tutorialAnimating = false;
            _hasDoneAnimation = true;
        }

        private void Update()
        {
            if (_onMoveScrollbarLerping || _tutorialAnimating)
            {
                MoveContainer();
            }
        }

        private void MoveContainer()
        {
            // The timer advances by elapsed seconds times _speedLerping and is fed to
            // translateLerpingCurve, whose output is the blend factor between the two positions.
            _timerContainerAutomaticMove += Time.deltaTime * _speedLerping;
            float lerp = translateLerpingCurve.Evaluate(_timerContainerAutomaticMove);

            _containerRT.anchoredPosition = Vector2.Lerp(_lerpingFromPos, _lerpingToPos, lerp);

            // The move ends at a timer of 0.95 rather than 1, and StopMovingAutomatically then
            // jumps to the exact target. A tutorial scroll that is finishing also unlocks input
            // here.
            if (_timerContainerAutomaticMove >= 0.95f)
            {
                if(_tutorialAnimating)
                    TurnOnUserInteraction();
                
                StopMovingAutomatically();
            }

            // Recycling uses the sign of the whole move (target minus start), not the per-frame
            // step; a start equal to the target counts as LEFT.
            float direction = CalculateDirection();
            CheckSwitchGameobjects(direction);
            SetTextsStyles();
        }

        private void StopMovingAutomatically()
        {
            _onMoveScrollbarLerping = false;
            _containerRT.anchoredPosition = new Vector3(_lerpingToPos.x, 0f, 0f);
        }
        
        public void OnDrag(PointerEventData eventData)
        {
            if(!_hasDoneAnimation)
                return;
            
            // A drag cancels any snap or fling still running. The last event's delta.x is kept for
            // the fling that OnEndDrag computes.
            _onMoveScrollbarLerping = false;
            _onDraggingDeltaX = eventData.delta.x;

            CheckTouchInput();
        }
        
        public void OnPointerDown(PointerEventData evenData)
        {
            if(!_hasDoneAnimation)
                return;
            
            // A press snaps the container to the nearest slot at speed 2; if a drag follows,
            // OnDrag cancels this.
            _lerpingFromPos = _containerRT.anchoredPosition;
            _lerpingToPos.x = RoundNum(_containerRT.anchoredPosition.x);

            ClampLerpingPositions();
            ResetScrollbarData();
        }
        
        private void CheckMouseInput()
        {
            OnDragginScrollBar(_onDraggingDeltaX * MOUSE_SPEED);
        }

        private void CheckTouchInput()
        {
            // The container moves only while exactly one touch is active; its step is the x from
            // MathHelper.NormalizePosition scaled by TOUCH_SPEED.
            if (Input.touchCount == 1)
            {
                float delta = MathHelper.NormalizePosition(Input.GetTouch(0)).x;
                OnDragginScrollBar(delta * TOUCH_SPEED);
            }
        }

        private void OnDragginScrollBar(float delta)
        {
            // Clamps each step to ±7 px and keeps its sign: a step of -12 becomes -7.
            delta = Mathf.Abs(delta) > MAX_TOUCHING_SPEED ? MAX_TOUCHING_SPEED * Mathf.Sign(delta) : delta;
            
            // Movement is free unless the centred age is at an end and the drag pushes past it;
            // while '-' is centred, the drag is not limited here.
            if (_invalidAgeSelected || IsMovingInside(delta))
            {
                Container.Translate(new Vector3(delta, 0f, 0f));
            }
            else
            {
                LetUserMoveOnBoundAges(delta);
            }

            CheckSwitchGameobjects(delta);
            SetTextsStyles();
        }

        private bool IsMovingInside(float delta)
        {
            // False only when age 1 is centred and the drag is rightward (toward lower ages), or
            // age 150 is centred and the drag is leftward. A zero delta counts as rightward.
            return (_currentSelectedAge > 1 && IsSwipingRight(delta))
                   || (_currentSelectedAge < MAX_AGE && !IsSwipingRight(delta));
        }

        private void LetUserMoveOnBoundAges(float delta)
        {
            // The container x where a given age is centred is (5 - age) × 115. At age 1 a
            // rightward drag continues while x is below 460; at age 150 a leftward drag continues
            // while x is above -16675.
            int userAgeDiff = 5 - _currentSelectedAge;

            if (_currentSelectedAge == MIN_AGE && IsSwipingRight(delta) && _containerRT.anchoredPosition.x < userAgeDiff*TEXT_MARGIN_PIXELS)
            {
                 Container.Translate(new Vector3(delta, 0, 0));
            }
            else if (_currentSelectedAge == MAX_AGE && !IsSwipingRight(delta) && _containerRT.anchoredPosition.x > userAgeDiff*TEXT_MARGIN_PIXELS)
            {
                Container.Translate(new Vector3(delta, 0, 0));
            }
        }
        
        public void OnEndDrag(PointerEventData eventData)
        {
            if(!_hasDoneAnimation)
                return;
            
            // A release starts a fling at speed 1 from the current position to a target derived
            // from the last drag step.
            _onMoveScrollbarLerping = true;
            _speedLerping = 1f;
            _timerContainerAutomaticMove = 0f;

            CalculateLerpingPositionsOnDragging();
            ClampLerpingPositions();
            
            _onDraggingDeltaX = 0;
        }

        private void CalculateLerpingPositionsOnDragging()
        {
            // The fling distance in slots is a fifth of the last delta.x, capped at 20, and the
            // target is rounded to a whole slot. Example: delta.x 50 gives 10 slots (1150 px); 150
            // gives 30, capped to 20 (2300 px). Mathf.Sign treats 0 as positive.
            int sign = (int) Mathf.Sign(_onDraggingDeltaX);

            _onDraggingDeltaX *= 0.2f;
            _onDraggingDeltaX = Mathf.Abs(_onDraggingDeltaX) > MAX_ROULETTE_SPEED ? MAX_ROULETTE_SPEED * sign : _onDraggingDeltaX;

            _lerpingFromPos = _containerRT.anchoredPosition;
            _lerpingToPos.x = RoundNum(_lerpingFromPos.x + _onDraggingDeltaX * TEXT_MARGIN_PIXELS);
        }
        
        private void ChangeAge(int dir)
        {
            // A button does nothing when it would move past an end: age 1 with dir +1, or age 150
            // with dir -1.
            if ((_currentSelectedAge == MIN_AGE && IsSwipingRight(dir)) || (_currentSelectedAge == MAX_AGE && !IsSwipingRight(dir)))
                return;
            
            _lerpingFromPos = _containerRT.anchoredPosition;
            // Offsets from the snapped position, so a press made during a move still lands exactly
            // on a slot.
            _lerpingToPos.x = RoundNum(_containerRT.anchoredPosition.x) + dir * TEXT_MARGIN_PIXELS;
            
            ClampLerpingPositions();
            ResetScrollbarData();
        }

        private void ResetScrollbarData()
        {
            _onMoveScrollbarLerping = true;
            _timerContainerAutomaticMove = 0f;
            _speedLerping = 2f;
        }

        private void ClampLerpingPositions()
        {
            // Clamp range for the target x. The maximum is 460, which centres age 1, four slots
            // right of age 5. The minimum is -(151 - 5) × 115 = -16790; the + 1 counts the '-'
            // slot, so reaching 150 from 5 takes 146 slots.
            var startMinPosition = GetPositionInPixels(START_DEFAULT_AGE, MIN_AGE);
            var startMaxPosition = -GetPositionInPixels(MAX_AGE + 1, START_DEFAULT_AGE);

            if (_lerpingToPos.x > startMinPosition)
            {
                _lerpingToPos.x = startMinPosition;
            }
            else if (_lerpingToPos.x < startMaxPosition)
            {
                _lerpingToPos.x = startMaxPosition;
            }
        }
        
        private void CheckSwitchGameobjects(float delta)
        {
            // Allows up to one recycle per label in a single frame, so a fast move past several
            // slots recycles several labels. The + 1 makes the switch trigger at 114 px.
            for (int i = 0; i < GoAgeTexts.Count; i++)
            {
                if (Mathf.Abs(_containerRT.anchoredPosition.x - _containerPrevStationaryPos) + 1 >= TEXT_MARGIN_PIXELS)
                {
                    _containerPrevStationaryPos += IsSwipingRight(delta) ? TEXT_MARGIN_PIXELS : -TEXT_MARGIN_PIXELS;
                    SwitchGameobjects(delta);
                }
            }
        }

        private void SwitchGameobjects(float delta)
        {
            // A rightward move (delta >= 0) takes the rightmost label, gives it the age below the
            // leftmost one and places it 115 px to the left at index 0. A leftward move does the
            // mirror, so the list order keeps matching the left-to-right placement.
            bool isSwipingRight = IsSwipingRight(delta);

            int firstIndex   = isSwipingRight ? 0 : GoAgeTexts.Count-1;
            int secondIndex  = isSwipingRight ? GoAgeTexts.Count-1 : 0;
            int direction    = isSwipingRight ? -1 : 1;

            string text = GetNewAgeText(firstIndex, direction);
            int anchoredNewPosX = RoundNum(_ageTextsRT[GoAgeTexts[firstIndex].name].anchoredPosition.x + direction * TEXT_MARGIN_PIXELS);
            
            TextMeshProUGUI goAgeText = GoAgeTexts[secondIndex];
            goAgeText.text = text;
            
            GoAgeTexts.RemoveAt(secondIndex);
            GoAgeTexts.Insert(firstIndex, goAgeText);
            // After the insert, index firstIndex holds the recycled label, so this positions that
            // label.
            _ageTextsRT[GoAgeTexts[firstIndex].name].anchoredPosition = new Vector3(anchoredNewPosX, 0f, 0f);
        }

        private string GetNewAgeText(int firstIndex, int sign)
        {
            int age;
            string ageText = string.Empty;

            // Steps from the end label's age: '12' with +1 gives '-', '13' with -1 gives '-', and
            // '-' gives '13' or '12' depending on direction. At 1 or 150, or on a blank label, the
            // result stays empty, so labels beyond the ends show nothing.
            if (int.TryParse(GoAgeTexts[firstIndex].text, out age))
            {
                if (age > MIN_AGE && age < MAX_AGE)
                {
                    ageText = IsNextToInvalidAge(age, sign) ? INVALID_AGE_SIGN : (age + sign).ToString();
                }
            }
            else if (GoAgeTexts[firstIndex].text == INVALID_AGE_SIGN)
            {
                ageText = sign == (int) SwipeDirection.RIGHT ? RIGHT_TO_INVALID_AGE.ToString() : LEFT_TO_INVALID_AGE.ToString();
            }

            return ageText;
        }

        private static bool IsNextToInvalidAge(int age, int sign)
        {
            return (age == LEFT_TO_INVALID_AGE && sign == (int) SwipeDirection.RIGHT) ||
                   (age == RIGHT_TO_INVALID_AGE && sign == (int) SwipeDirection.LEFT);
        }
        
        private void SetTextsStyles()
        {
            for (int i = 0; i < GoAgeTexts.Count; i++)
            {
                // Distance is measured in the container's parent space, so it reflects where the
                // label appears on screen rather than where it sits inside the container.
                var localPos = Container.parent.InverseTransformPoint(GoAgeTexts[i].transform.position);
                float positionX = Mathf.Abs(localPos.x);

                // The font shrinks linearly with distance from the centre: 70 at the centre,
                // round(70 - 0.21 × 115) = 46 one slot out, and 22 two slots out.
                int fontSize = Mathf.RoundToInt(positionX * -0.21f + MAX_AGE_FONT);
                GoAgeTexts[i].fontSize = fontSize;

                // 57 px is just under half a slot, so at most one label counts as centred. Between
                // slots there may be none, and the previous selection is kept.
                if (positionX < 57)
                {
                    GoAgeTexts[i].color   = SelectedAgeColor;

                    int age;
                    if(int.TryParse(GoAgeTexts[i].text, out age))
                    {
                        _currentSelectedAge = age;
                        _invalidAgeSelected = false;
                    }
                    else
                    {
                        _invalidAgeSelected = true;
                    }
                }
                else
                {
                    GoAgeTexts[i].color = UnselectedAgeColor;
                }
            }
        }

        private int RoundNum(float num)
        {
            // Rounds the magnitude to the nearest multiple of 115, with halves rounding up, then
            // restores the sign. Example: -180 gives 180 % 115 = 65, which is at least 57, so 230
            // and then -230; 50 gives 0.
            int IntNum = Mathf.Abs(Mathf.RoundToInt(num));
            int finalNum = IntNum % TEXT_MARGIN_PIXELS;

            finalNum = finalNum >= TEXT_MARGIN_PIXELS / 2 ? IntNum - finalNum + TEXT_MARGIN_PIXELS : IntNum - finalNum;

            return finalNum * (int) Mathf.Sign(num);
        }
        
        private bool IsSwipingRight(float delta)
        {
            return delta >= 0;
        }

        private bool IsSwipingRight(float fromPos, float toPos)
        {
            return toPos > fromPos;
        }

        private int CalculateDirection()
        {
            return IsSwipingRight(_lerpingFromPos.x, _lerpingToPos.x) ? (int) SwipeDirection.RIGHT : (int) SwipeDirection.LEFT;
        }

        public int GetSelectedAge()
        {
            // Returns 0 while '-' is centred; otherwise returns the last age that was centred.
            return _invalidAgeSelected ? INVALID_AGE : _currentSelectedAge;
        }
    }
}
