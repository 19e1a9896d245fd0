/*
 * Steps through a fixed list of help pages with left and right buttons. For each page it moves a
 * helping hand, plays one animation state on two animators and sets localized title and
 * description texts. Start wires the buttons, instantiates a separate model prefab whose Animator
 * plays the same state names, and shows page 0. OnDestroy destroys that model.
 */
using System;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// One help page, configured in the inspector: the animation state name, the hand's local
    /// position and two localization keys.
    /// </summary>
    [Serializable]
    public class HelpPageDefinition
    {
        [SerializeField]
        public string HandAnimationName;
        [SerializeField]
        public Vector2 HandPosition;
        [SerializeField]
        public string TID_Tittle;
        [SerializeField]
        public string TID_Desc;
    }
    public class HelpModule : MonoBehaviour
    {
        public Button RightButton;
        public Button LeftButton;
        public Transform HelpingHandContainer;
        public Animator HelpingHandAnimator;
        public TMPro.TMP_Text CurrentNameText;
        public TMPro.TMP_Text CurrentDescText;

        public HelpPageDefinition[] Pages;
        
        /// <summary>
        /// Kept in range only because SetButtonsVisibility hides the button that would step past
        /// either end.
        /// </summary>
        private int _currentPage = 0;

        private Animator _modelAnimator;
        
        private void Start()
        {
            _currentPage = 0;
            LeftButton.onClick.AddListener(GoToPrevPage);
            RightButton.onClick.AddListener(GoToNextPage);

            // The model prefab is created as its own object, not as a child of this module, so
            // OnDestroy must remove it.
            var dialogPrefabPath = "Prefabs/Popups/Help/" + "HelpPopupPlatform";
            var dialogPrefab = AssetsManager.LoadPrefab(dialogPrefabPath);
            _modelAnimator = GameObject.Instantiate(dialogPrefab).GetComponent<Animator>();
            
            
            ShowCurrentPage();
        }

        private void GoToNextPage()
        {
            _currentPage += 1;
            ShowCurrentPage();
        }

        private void GoToPrevPage()
        {
            _currentPage -= 1;
            ShowCurrentPage();
        }

        /// <summary>
        /// Every page change updates buttons, hand position, both animations and texts, in that
        /// order.
        /// </summary>
        private void ShowCurrentPage()
        {
            SetButtonsVisibility();
            SetHandPosition();
            PlayAnimations();
            SetTexts();
        }

        private void SetButtonsVisibility()
        {
            // With three pages, page 0 shows only the right button, page 1 shows both, and page 2
            // shows only the left.
            LeftButton.gameObject.SetActive(_currentPage > 0);
            RightButton.gameObject.SetActive(_currentPage < Pages.Length - 1);
        }

        private void SetHandPosition()
        {
            HelpingHandContainer.localPosition = Pages[_currentPage].HandPosition;
        }

        private void PlayAnimations()
        {
            string animation = Pages[_currentPage].HandAnimationName;
            HelpingHandAnimator.Play(animation);
            // The same state name is played on the model animator, so both animators stay on the
            // same page.
            _modelAnimator.Play(animation);
        }

        private void SetTexts()
        {
            // The page's keys are resolved through the game localization manager each time a page
            // is shown.
            CurrentNameText.text = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(Pages[_currentPage].TID_Tittle);
            CurrentDescText.text = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(Pages[_currentPage].TID_Desc);
        }

        void OnDestroy()
        {
            GameObject.Destroy(_modelAnimator.gameObject);
        }
    }
}
