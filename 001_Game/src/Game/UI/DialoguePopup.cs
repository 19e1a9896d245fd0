/*
 * Plays a scripted dialogue as a popup: a character prefab and a speech box slide in, text
 * consoles page through the messages, then everything slides out and the popup closes. OnPopupInit
 * stores the parameters and precomputes on-screen and off-screen positions, OnOpeningComplete
 * loads the first speaker and runs the enter tween, and OnEnterTweenCompleted gives the messages
 * to both consoles. Each page change from the right console may swap the speaker and restarts the
 * reading timing; after the last page, analytics are sent and the exit tween leads to Close.
 * _textsToShow and _charsToShow are parallel lists indexed by page.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tweening;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Metrics;
using Game.Utils.Infrastructure;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class DialoguePopup : UIPopup
    {
        /// <summary>
        /// Duration in seconds of every slide tween, on enter and on exit.
        /// </summary>
        private const float TWEENTIME = 0.2f;
        public const string POPUP_NAME = "DialoguePopup";

        private const Tweener.Method _playMethod = Tweener.Method.BackOut;

        public TextConsoleSimulator TextLeft;
        public TextConsoleSimulator TextRight;
        public Transform DialogueBoxLeft;
        public Transform DialogueBoxRight;

        public GameObject Character;

        private float _helpingHandDelay;
        private bool _showHelpingHand;
        /// <summary>
        /// Applied to the console whose box is not in use, so its text is invisible, while
        /// _textColor holds the visible colour.
        /// </summary>
        private readonly Color _transparentColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        private Transform _currentDialogueBox;

        /// <summary>
        /// Delay in seconds before the enter tweens start, and before the box starts moving on
        /// exit.
        /// </summary>
        private float _dialogDelay = 0.3f;

        /// <summary>
        /// The initial positions are off-screen start points derived from the final, as-authored
        /// local positions; the tweens move parts between each pair.
        /// </summary>
        private Vector3 _charInitialPosition;
        private Vector3 _charFinalPosition;
        private Vector3 _dialogueBoxInitialPosition;
        private Vector3 _dialogueBoxFinalPosition;

        private string _dialogueId;
        private string _dialogueType;

        private bool _showEnterTween;
        private bool _showExitTween;

        private List<string> _textsToShow;
        private List<DialogueData> _charsToShow;
        private HelpingHand _helpingHand = null;
        private GameObject _currentCharacter;
        private string _currentCharacterName;
        private Animator _currentCharacterAnimator;
        private Color _textColor;
        private DialogueReadingBehaviour _readingBehaviour;
        
        /// <summary>
        /// Both boxes and the character root start hidden, so nothing shows before
        /// OnOpeningComplete picks a side; the reading tracker times pages with the system clock.
        /// </summary>
        protected override void OnPopupAwake()
        {
            DialogueBoxLeft.gameObject.SetActive(false);
            DialogueBoxRight.gameObject.SetActive(false);
            Character.gameObject.SetActive(false);
            
            _readingBehaviour = new DialogueReadingBehaviour(new SystemClock());
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            DialoguePopupParameters dparams = (DialoguePopupParameters) parameters;

            _dialogueId = dparams.DialogueId;
            _dialogueType = dparams.DialogueType;
            _showEnterTween = dparams.ShowEnterTween;
            _showExitTween = dparams.ShowExitTween;

            // Turning a tween off also zeroes the popup's own intro or outro duration, so opening
            // or closing finishes at once.
            if (!_showEnterTween)
            {
                Animation.IntroDuration = 0f;
            }
            if (!_showExitTween)
            {
                Animation.OutroDuration = 0f;
            }

            FillTextsData(dparams.CharsToShow);
            // The first speaker's side decides which box is prepared; an empty list gets the
            // layout used for a right-side speaker, with the left box.
            ConfigureDialoguePositions(dparams.CharsToShow.Length > 0 && IsLeftCharacter(dparams.CharsToShow[0].Character));

            // Reset so speaker state left over from an earlier use of the popup is not carried
            // into the first page.
            _currentCharacter = null;
            _currentCharacterName = string.Empty;
            _currentCharacterAnimator = null;

            _showHelpingHand = dparams.ShowHelpingHand;
            _helpingHandDelay = dparams.HelingHandDelay;
        }

        /// <summary>
        /// Only the speaker named "screeny" counts as left; any other name is a right-side speaker
        /// whose box is on the left.
        /// </summary>
        private bool IsLeftCharacter(string charName)
        {
            return charName == "screeny";
        }

        private void ConfigureDialoguePositions(bool isLeftCharacter)
        {
            // Captures the text colour from the right console before either console is tinted, so
            // this must run before SetupDialoguePartsInitialAndFInalPositions.
            _textColor = TextRight.TextComponent.color;

            // The character's current local position is taken as its on-screen target.
            _charFinalPosition = Character.transform.localPosition;

            SetupDialoguePartsInitialAndFInalPositions(isLeftCharacter);
        }

        /// <summary>
        /// Shows only the box opposite the speaker and makes the other console's text transparent,
        /// so both consoles can get the same texts while only one is visible.
        /// </summary>
        private void SetupDialoguePartsInitialAndFInalPositions(bool isLeftCharacter)
        {
            DialogueBoxLeft.gameObject.SetActive(!isLeftCharacter);
            DialogueBoxRight.gameObject.SetActive(isLeftCharacter);
            TextRight.TextComponent.color = (isLeftCharacter ? _textColor : _transparentColor);
            TextLeft.TextComponent.color = isLeftCharacter ? _transparentColor : _textColor;

            SetCorrectDialogueBoxPosition(isLeftCharacter ? DialogueBoxRight : DialogueBoxLeft, isLeftCharacter);
        }

        private void SetCorrectDialogueBoxPosition(Transform dialogueBox, bool isLeftCharacter)
        {
            // The slide distance comes from the canvas reference resolution, not from the live
            // screen width.
            CanvasScaler scaler = GameObject.Find("Canvas").transform.GetComponentInParent<CanvasScaler>();
            _currentDialogueBox = dialogueBox;
            // Example: with a reference width of 1080 and a final x of 0, a left speaker starts at
            // -540 and a right speaker at 540, half a width off toward its own side.
            _charInitialPosition = new Vector3(_charFinalPosition.x + (isLeftCharacter ? -1 : 1) * scaler.referenceResolution.x / 2f, _charFinalPosition.y, _charFinalPosition.z);

            _dialogueBoxFinalPosition = dialogueBox.localPosition;
            // The box starts a full reference width away on the side opposite the character. With
            // a final x of 200 and a width of 1080, a left speaker's box starts at 1280 and a
            // right speaker's box at -880.
            _dialogueBoxInitialPosition = new Vector3(_dialogueBoxFinalPosition.x + (isLeftCharacter ? 1 : -1) * scaler.referenceResolution.x, _dialogueBoxFinalPosition.y, _dialogueBoxFinalPosition.z);
        }

        /// <summary>
        /// Builds the message list and the entry list in the same order, so page index i selects
        /// the matching item in both.
        /// </summary>
        private void FillTextsData(DialogueData[] _paramsCharsToShow)
        {
            _textsToShow = new List<string>();
            _charsToShow = new List<DialogueData>();

            for (int i = 0; i < _paramsCharsToShow.Length; i++)
            {
                string finalMessage = _paramsCharsToShow[i].Message;
                _textsToShow.Add(finalMessage);
                _charsToShow.Add(_paramsCharsToShow[i]);
            }
        }

        public override void OnOpeningComplete()
        {
            base.OnOpeningComplete();

            // The first speaker is loaded before anything shows, which also picks the box and
            // computes the start positions for that speaker's side.
            LoadCurrentPageCharacter(0);

            _currentDialogueBox.gameObject.SetActive(true);
            Character.gameObject.SetActive(true);

            if (_showEnterTween)
            {
                // Parts snap off-screen before tweening. Only the box tween reports completion, so
                // text starts once the box lands.
                _currentDialogueBox.localPosition = _dialogueBoxInitialPosition;
                Character.transform.localPosition = _charInitialPosition;

                TweenPosition.Begin(Character, TWEENTIME, _charFinalPosition)
                    .SetPlayMethod(_playMethod)
                    .SetDelay(_dialogDelay);

                TweenPosition.Begin(_currentDialogueBox.gameObject, TWEENTIME, _dialogueBoxFinalPosition)
                    .SetPlayMethod(_playMethod)
                    .SetOnFinished(OnEnterTweenCompleted).SetDelay(_dialogDelay);
            }
            else
            {
                OnEnterTweenCompleted();
            }
        }

        private void OnEnterTweenCompleted()
        {
            // Page and completion events come from the right console only, although both consoles
            // receive the same texts.
            TextRight.AllPagesShown += OnAllPagesShown;
            TextRight.ShowNextPage += OnShowNextPage;

            TextRight.ShowTexts(_textsToShow);
            TextLeft.ShowTexts(_textsToShow);
        }

        /// <summary>
        /// Waits the helping-hand delay when that option is on, otherwise one frame; OnShowNextPage
        /// restarts this wait on every page.
        /// </summary>
        private IEnumerator WaitForHelpingHand()
        {
            if (_showHelpingHand)
            {
                yield return new WaitForSeconds(_helpingHandDelay);
            }
            else
            {
                yield return null;
            }
        }

        /// <summary>
        /// Stops every coroutine on this popup, including a pending WaitForHelpingHand, then
        /// removes the hand if one exists.
        /// </summary>
        private void RemoveHelpingHand()
        {
            StopAllCoroutines();
            if(_helpingHand != null)
            {
                _helpingHand.Remove();
                _helpingHand = null;
            }
        }

        /// <summary>
        /// Sends the dialogue id and type with the reading-timing result as text, then unsubscribes
        /// before exiting so later console events do not re-enter this flow.
        /// </summary>
        private void OnAllPagesShown()
        {
            RemoveHelpingHand();
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(
                MetricEvents.EVENT_GP_SHOW_DIALOG, MetricsDataGenerator.DataForShowDialogue(_dialogueId, _dialogueType, _readingBehaviour.Get().ToString()));

            TextRight.AllPagesShown -= OnAllPagesShown;
            TextRight.ShowNextPage -= OnShowNextPage;

            if (_showExitTween)
            {
                // The character tween starts at once and its finish triggers OnExitTweenCompleted,
                // while the box starts after _dialogDelay, so Close is called before the box tween
                // ends.
                TweenPosition.Begin(Character, TWEENTIME, _charInitialPosition).SetPlayMethod(_playMethod).SetOnFinished(OnExitTweenCompleted);
                TweenPosition.Begin(_currentDialogueBox.gameObject, TWEENTIME, _dialogueBoxInitialPosition).SetPlayMethod(_playMethod).SetDelay(_dialogDelay);
            }
            else
            {
                OnExitTweenCompleted();
            }

        }

        private void OnExitTweenCompleted()
        {
            // Unity's overloaded null comparison also treats destroyed objects as null here.
            if (_currentDialogueBox != null && Character != null)
            {
                _currentDialogueBox.gameObject.SetActive(false);
                Character.gameObject.SetActive(false);
            }

            Close();
        }

        /// <summary>
        /// Each new page restarts the reading timer and the helping-hand wait, then loads that
        /// page's speaker.
        /// </summary>
        private void OnShowNextPage(int index)
        {
            _readingBehaviour.StartReadingPage();
            
            RemoveHelpingHand();
            StopAllCoroutines();
            StartCoroutine(WaitForHelpingHand());
            LoadCurrentPageCharacter(index);
        }

        private void LoadCurrentPageCharacter(int index)
        {
            DialogueData data = _charsToShow[index];
            // A new prefab is built only when the speaker changes; when one speaker has
            // consecutive pages, it only receives a new animation trigger.
            if (_currentCharacterName != data.Character)
            {
                if (_currentCharacter != null)
                {
                    Destroy(_currentCharacter);
                }

                CanvasScaler scaler = GameObject.Find("Canvas").transform.GetComponentInParent<CanvasScaler>();
                _charInitialPosition = new Vector3(_charFinalPosition.x + (IsLeftCharacter(_currentCharacterName) ? -1 : 1) * scaler.referenceResolution.x / 2f, _charFinalPosition.y, _charFinalPosition.z);

                // Reapplies the boxes and text tint for the new speaker's side. This also
                // recomputes _charInitialPosition and _currentDialogueBox, so the exit tween uses
                // the last speaker's side.
                SetupDialoguePartsInitialAndFInalPositions(IsLeftCharacter(data.Character));
                CreateCurrentCharacter(data.Character);
            }

            // Passing false keeps the prefab's local layout under the character root instead of
            // its world position.
            _currentCharacter.transform.SetParent(Character.transform, false);
            // The page's animation name is fired as an Animator trigger, so the prefab's
            // controller needs a trigger of that name.
            _currentCharacterAnimator.SetTrigger(data.Animation);
        }

        private void CreateCurrentCharacter(string characterName)
        {
            // Prefabs are loaded from Characters/ by speaker name, and a missing one falls back to
            // the screeny prefab. _currentCharacterName still records the requested name, so the
            // comparison in LoadCurrentPageCharacter matches on later pages.
            string path = string.Format("{0}{1}", "Characters/", characterName);
            GameObject prefab = AssetsManager.Load<GameObject>(path);

            if (prefab == null)
            {
                Debug.LogFormat("Character {0} not found - using screeny_default by default", characterName);

                path = string.Format("{0}{1}", "Characters/", "screeny");
                prefab = AssetsManager.Load<GameObject>(path);
            }
            _currentCharacter = Instantiate(prefab);
            _currentCharacterName = characterName;
            _currentCharacterAnimator = _currentCharacter.GetComponent<Animator>();
        }

        /// <summary>
        /// The back key forces both consoles to advance together, which keeps them on the same
        /// page.
        /// </summary>
        public override void OnAndroidBackKey()
        {
            RemoveHelpingHand();
            TextRight.ForceAdvance();
            TextLeft.ForceAdvance();
        }
    }
}
