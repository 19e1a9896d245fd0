/*
 * Popup for naming and saving a built model, or for confirming an edit of an existing one.
 * OnPopupInit reads SaveModelPopupParameters and shows either the name input or the fixed editing
 * name. It builds a blueprint preview rendered into Texture and shown in Portrait, then sets up
 * the share button with that preview. The save button forwards to OnSaveModel or OnEditModel.
 * SaveModelTexture stores a thumbnail and then closes the popup, and closing removes the preview.
 */
using System;
using Garvotor.Game.UI;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Blueprints;
using Game.Data;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.GameData;
using Game.Trades;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Game.UI
{
    public class SaveModelPopup: UIPopup
    {
        public const string POPUP_NAME = "SaveModelPopup";
        public Button SaveButton;
        public RawImage Portrait;
        public RenderTexture Texture;
        public GameObject ModelNameContainer;
        public GameObject EditingModelNameContainer;
        public ShareModelButton ShareModel;
        public InputField ModelNameInput;
        public TMPro.TMP_Text EditingModelNameText;

        private Action<string, bool> _onSaveModel;
        private Action<bool> _onEditModel;
        private SaveModelPopupParameters _savePopupParameters;
        private ModelPortraitManager _modelPreview;
        /// <summary>
        /// Decides which characters the name input accepts. It is initialized in OnPopupAwake,
        /// before any typing can happen.
        /// </summary>
        private readonly UsernameCharacterChecker _modelNameChecker = new UsernameCharacterChecker ();
        private bool _isEditing;
        private static readonly string INPUT_TEXT_SOUND = "Cube_OK_1";

        protected override void OnPopupAwake ()
        {
            InitializeModelNameChecker();
            SaveButton.onClick.AddListener(OnSaveButtonClick);
        }

        private void InitializeModelNameChecker ()
        {
            // Returning '\0' from onValidateInput makes the InputField drop the typed character.
            ModelNameInput.onValidateInput += delegate(string input, int charIndex, char addedChar) {
                return ValidateInput(addedChar);
            };
            ModelNameInput.text = string.Empty;
            ModelNameInput.onValueChanged.AddListener(ModelNameInputChanged);
            _modelNameChecker.Initialize();
        }

        private char ValidateInput(char addedChar)
        {
            return _modelNameChecker.IsCharacterAccepted(addedChar.ToString())?addedChar:'\0';
        }
        private void OnSaveButtonClick ()
        {
            // Disabled to block repeat saves. Only a failed name check turns it back on, so after
            // a save goes through it stays off.
            SaveButton.interactable = false;
            SaveIfPossible (false);
        }

        protected override void OnPopupInit (UIPopupParameters parameters)
        {
            _savePopupParameters = (SaveModelPopupParameters)parameters;
            _onSaveModel = _savePopupParameters.OnSaveModel;
            _onEditModel = _savePopupParameters.OnEditModel;
            _isEditing = _savePopupParameters.isEditing;
            ModelNameContainer.SetActive (!_savePopupParameters.isEditing);
            EditingModelNameContainer.SetActive (_savePopupParameters.isEditing);
            EditingModelNameText.text = _savePopupParameters.EditingModelName;
            // Must run before InitializeShareButton, which passes _modelPreview into the share
            // parameters.
            CreateModelPortraitManager(_savePopupParameters.BpDef);
            InitializeShareButton();
        }

        private void ModelNameInputChanged (string text)
        {
            // Plays on every text change, including each accepted keystroke.
            MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>($"{"AudioClips/Fx/"}{INPUT_TEXT_SOUND}"), 1);
        }

        private void CreateModelPortraitManager (BlueprintDefinition bpDef)
        {
            _modelPreview = ModelPortraitManager.Create ();
            _modelPreview.BuildModel (bpDef, null);
            _modelPreview.ShowFromCamera (Texture, Portrait);

        }

        private void InitializeShareButton ()
        {
            // Every share is tagged with common rarity and the freemode source, and offers the
            // reward for selling a common item.
            ShareModelParams shareModelParams = new ShareModelParams(_savePopupParameters.BpDef, GetShareSoftCurrencyReward(), ModelRarity.COMMON.ToString(), "freemode", _modelPreview);
            ShareModel.Initialize(shareModelParams);
            ShareModel.RewardTag.SetActive (false);

        }
        
        private int GetShareSoftCurrencyReward ()
        {
            ScReward scReward = AbstractFacade<InventoryFacade>.Instance.GetItemSellReward (ModelRarity.COMMON) as ScReward;
            // A missing reward, or one that is not an ScReward, counts as 0.
            return scReward == null ? 0 : scReward.Amount;
        }

        private void SaveIfPossible (bool shared)
        {
            // The edit path skips the name check, because editing shows a fixed name instead of
            // the input.
            if(!_isEditing && NameIsEmptyOrShort ()) return;

            if (_isEditing) 
            {
                _onEditModel.Invoke(shared);
            } else {
                _onSaveModel.Invoke(ModelNameInput.text, shared);
            }
        }

        private bool NameIsEmptyOrShort ()
        {
            // Empty text gives PERSONAL_MODEL_NAME_EMPTY. One or two characters, for example 'ab',
            // give PERSONAL_MODEL_NAME_MINIMUM. Three or more characters pass with an empty key.
            string res = string.IsNullOrEmpty (ModelNameInput.text) ? "PERSONAL_MODEL_NAME_EMPTY" : ModelNameInput.text.Length < 3 ? "PERSONAL_MODEL_NAME_MINIMUM" : string.Empty;
            if (!string.IsNullOrEmpty (res)) {
                SaveButton.interactable = true;
                MessagePopup.Show ("ERROR", res, null);
                return true;
            }
            return false;
        }

        public void SaveModelTexture (string modelId)
        {
            // Close is called only inside the thumbnail callback, after the texture is stored
            // under modelId.
            _modelPreview.GenerateAndSaveThumb (0f, delegate(Texture2D texture) {
                MonoBehaviourSingleton<BlueprintsManager>.Instance.StoreTextureInBaseFolder (modelId, texture);
                Close ();
            });

        }

        protected override void OnClosing ()
        {
            if (_modelPreview != null) {
                _modelPreview.Remove ();
            }

            base.OnClosing ();
        }
    }
}
