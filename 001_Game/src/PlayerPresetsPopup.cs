/*
 * Applies a player preset picked from a dropdown. The request runs behind a wait blocker; on
 * success the returned credentials sign the player up and the preset's status is polled. Each
 * status check either closes the popup on success, reports an error, or waits 10 seconds and
 * checks again with one fewer retry left. Closing the popup by any path hides the wait blocker.
 */
using Garvotor.UI;
using Garvotor.Utils;
using Game.Api.Accounts;
using Game.Facades;
using Game.Social;
using Game.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerPresetsPopup : UIPopup
{
    public const string POPUP_NAME = "PlayerPresetsPopup";

    public Button PresetsButton;
    public TMPro.TMP_Dropdown PresetId;
    private string _presetId;

    /// <summary>
    /// With 18 retries and a 10-second wait between checks, polling gives up after 18 checks and
    /// about 180 seconds of waiting.
    /// </summary>
    static int MAX_RETRIES { get { return 18; } }

    /// <summary>
    /// The dropdown's selected index reads this list directly, so the dropdown must hold no options
    /// before these are appended.
    /// </summary>
    List<string> options = new List<string>
    {
        "tutorial_completed", "island_one_completed","island_two_completed","island_three_completed","island_four_completed","island_five_completed"
    };

    protected override void OnPopupInit(UIPopupParameters parameters)
    {
        base.OnPopupInit(parameters);
        PresetsButton.onClick.AddListener(OnPlayerPresets);
        PresetId.AddOptions(options);
    }

    private void OnPlayerPresets()
    {
        MonoBehaviourSingleton<UIManager>.Instance.ShowWaitBlocker();
        // Stored so the status polling that follows checks the same preset.
        _presetId = options[PresetId.value];
        Game.Utils.GameInstances.commandsManager.ApplyPlayerPresets(_presetId, OnSuccess, OnFail);
    }

    private void OnFail(string error, string message)
    {
        MonoBehaviourSingleton<UIManager>.Instance.HideWaitBlocker();
        // Shows the error and hides the blocker, but leaves the popup open.
        MessagePopup.ShowFixedText("ERROR", $"{error}: {message}");
    }

    private void OnSuccess(Credentials credentials)
    {
        // When either credential is empty nothing more happens, and the blocker stays up until the
        // popup closes.
        if (!string.IsNullOrEmpty(credentials.AccessToken) && !string.IsNullOrEmpty(credentials.UserId))
        {
            AbstractFacade<PlayerFacade>.Instance.SignUp(credentials.UserId, credentials.AccessToken, SocialNetwork.GetById("PLAY_GAMES"));
            CheckStatus(_presetId, MAX_RETRIES);
        }
    }

    /// <summary>
    /// Covers every close path, including the timeout and success closes.
    /// </summary>
    protected override void OnPopupClosed()
    {
        MonoBehaviourSingleton<UIManager>.Instance.HideWaitBlocker();
    }

    private void CheckStatus(string presetsId, int retries)
    {
        // Retries ran out: the error is shown and the popup closes with a cancel result.
        if (retries <= 0)
        {
            OnFail("Timeout", "Please close Valdelin, and reopen in few minutes.");
            ClosePopup(UIPopupResult.CANCEL);
            return;
        }
        Game.Utils.GameInstances.commandsManager.GetPlayerPresetsStatus(presetsId, status => 
        {
            // A null or empty status ends the polling without closing or reporting anything.
            if (!string.IsNullOrEmpty(status))
            {
                if (status.Equals("SUCCESS"))
                {
                    ClosePopup(UIPopupResult.OK);
                }
                else if (status.Equals("ERROR"))
                {
                    OnFail("Fail on get status", "Unexpected errror");
                }
                else
                {
                    // Any other status counts as still pending and schedules another check with
                    // one fewer retry.
                    StartCoroutine(WaitForSeconds(presetsId, retries - 1));
                }
            }
        }, OnFail);
    }

    private IEnumerator WaitForSeconds(string presetsId, int retries)
    {
        yield return new WaitForSeconds(10f);
        CheckStatus(presetsId, retries);
    }
}
