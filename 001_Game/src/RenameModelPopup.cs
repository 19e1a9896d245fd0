/*
 * Renames one of the player's saved models. The parameters carry the blueprint id, current display
 * name and version. Typed characters are filtered through a character checker and each change
 * plays a sound; the rename button checks the name's length before sending the rename command. On
 * success the stored blueprint definition gets the server's new version and the new name and is
 * saved again, and the popup closes with OK; on failure it closes with cancel.
 */
using Garvotor.Sound;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Blueprints;
using Game.Facades;
using Game.Logic;
using Game.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RenameModelPopupParameters : UIPopupParameters
{
    /// <summary>
    /// The version is the one used later to look up the stored definition before updating it.
    /// </summary>
    public RenameModelPopupParameters(string blueprintId, string blueprintDisplayName, int version)
    {
        BlueprintId = blueprintId;
        BlueprintDisplayName = blueprintDisplayName;
        Version = version;
    }

    public string BlueprintId { get; private set; }
    public string BlueprintDisplayName { get; private set; }
    public int Version { get; private set; }
}

public class RenameModelPopup : UIPopup
{
    public const string POPUP_NAME = "RenameModelPopup";

    public Button Rename;
    public InputField NameInput;

    private string _blueprintId;
    private int _version;
    /// <summary>
    /// Must be initialized before any typed character reaches ValidateChar.
    /// </summary>
    private readonly UsernameCharacterChecker _modelNameChecker = new UsernameCharacterChecker();
    /// <summary>
    /// Loaded from Resources at "AudioClips/Fx/Cube_OK_1" on every text change.
    /// </summary>
    private static readonly string INPUT_TEXT_SOUND = "Cube_OK_1";

    protected override void OnPopupInit(UIPopupParameters parameters)
    {
        base.OnPopupInit(parameters);
        _modelNameChecker.Initialize();
        // The checker's verdict applies to each character as it is typed, before it reaches the
        // text.
        NameInput.onValidateInput += (input, charIndex, addedChar) => ValidateChar(addedChar);
        NameInput.onValueChanged.AddListener(ModelNameInputChanged);
        Rename.onClick.AddListener(OnRename);

        var renameModelPopupParameters = parameters as RenameModelPopupParameters;
        _blueprintId = renameModelPopupParameters.BlueprintId;
        _version = renameModelPopupParameters.Version;
        var displayName = renameModelPopupParameters.BlueprintDisplayName;

        Garvotor.Localization.LocalizationHelper.RefreshTemplateLabels(gameObject, new Dictionary<string, object>
        {
            { "name", displayName }
        });
    }

    private void OnRename()
    {
        SaveIfPossible();        
    }

    private void ModelNameInputChanged(string text) {
        MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>($"AudioClips/Fx/{INPUT_TEXT_SOUND}"));
    }

    private char ValidateChar(char addedChar)
    {
        // Returning the null character makes the InputField drop the typed character.
        return _modelNameChecker.IsCharacterAccepted(addedChar.ToString()) ? addedChar : '\0';
    }

    void SaveIfPossible()
    {
        if (!ValidateName())
        {
            return;
        }

        // The name is sent as typed; nothing here trims it.
        Game.Utils.GameInstances.commandsManager.RenameUserModel(_blueprintId, NameInput.text, OnRenameSuccess, OnRenameFail);
    }

    private void OnRenameFail(string error, string message)
    {
        // Closes without showing any message.
        ClosePopup(UIPopupResult.CANCEL);
    }

    private void OnRenameSuccess(string version)
    {
        // Looks up the definition by the version held before the rename, then overwrites its
        // version and name.
        var bpDefResult = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintDefinition(_blueprintId, _version);
        var bpDef = bpDefResult.Data;
        // The server's version string must parse as an integer, or Int32.Parse throws.
        bpDef.Version = Int32.Parse(version);
        bpDef.DisplayName = NameInput.text;
        MonoBehaviourSingleton<BlueprintsManager>.Instance.StoreBlueprint(bpDef);

        ClosePopup(UIPopupResult.OK);
    }

    bool ValidateName()
    {
        // Empty gives the empty-name key; one or two characters give the minimum-length key. For
        // example, "ab" is rejected and "abc" passes; no upper length is checked here.
        var errorMessage = string.IsNullOrEmpty(NameInput.text)
                         ? "PERSONAL_MODEL_NAME_EMPTY" : (NameInput.text.Length < 3) 
                             ? "PERSONAL_MODEL_NAME_MINIMUM" : string.Empty;

        if (string.IsNullOrEmpty(errorMessage))
        {
            return true;
        }
        
        MessagePopup.Show("ERROR", errorMessage);
        
        return false;
    }
}
