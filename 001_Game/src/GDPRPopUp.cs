/*
 * Consent popup that stays away once accepted. BuildWith creates it hidden, from a prefab or from
 * a bare GameObject when the prefab fails to load, fills its texts and stores the callbacks. Show
 * then either displays it or closes it at once. Acceptance is saved in PlayerPrefs, so every later
 * Show closes immediately. Close destroys the object and fires the close callback; Accept runs the
 * accept callback before closing.
 */
using System;
using Garvotor.Utils.Assets;
using UnityEngine;
using UnityEngine.UI;

public class GDPRPopUp : MonoBehaviour
{
    private const string PREFAB_PATH = "Prefabs/Popups/GDPRPopUp";
    /// <summary>
    /// PlayerPrefs key that Accept sets to 1 and Accepted reads.
    /// </summary>
    private const string ACCEPTED_KEY = "GDPRPopUp.accepted";

    public TMPro.TMP_Text TitleText;
    public TMPro.TMP_Text BodyText;
    public TMPro.TMP_Text TermsText;
    public TMPro.TMP_Text AcceptText;
    public Button TermsButton;
    public Button AcceptButton;

    private string _termsUrl;
    private Action _onShown;
    private Action _onTermsOpened;
    private Action _onAccepted;
    private Action _onClose;

    public static bool Accepted
    {
        get { return PlayerPrefs.GetInt(ACCEPTED_KEY, 0) == 1; }
    }

    public static GDPRPopUp BuildWith(string title, string body, string terms, string accept, string termsUrl,
        Action onShown, Action onTermsOpened, Action onAccepted, Action onClose)
    {
        var prefab = AssetsManager.LoadPrefab(PREFAB_PATH);
        // Without the prefab a bare component is created; its text and button fields stay null, so
        // Show closes it at once because AcceptButton is null.
        var popUp = prefab != null
            ? Instantiate(prefab).GetComponent<GDPRPopUp>()
            : new GameObject("GDPRPopUp").AddComponent<GDPRPopUp>();
        // Kept inactive until Show decides whether it is needed.
        popUp.gameObject.SetActive(false);
        popUp.SetTexts(title, body, terms, accept);
        popUp._termsUrl = termsUrl;
        popUp._onShown = onShown;
        popUp._onTermsOpened = onTermsOpened;
        popUp._onAccepted = onAccepted;
        popUp._onClose = onClose;
        return popUp;
    }

    public void Show()
    {
        // Already accepted, or no button to accept with, skips display: the popup is destroyed and
        // _onClose fires without _onShown.
        if (Accepted || AcceptButton == null)
        {
            Close();
            return;
        }
        gameObject.SetActive(true);
        // The terms button is optional; without it only the accept listener is attached.
        if (TermsButton != null) TermsButton.onClick.AddListener(OpenTerms);
        AcceptButton.onClick.AddListener(Accept);
        Invoke(_onShown);
    }

    public void OpenTerms()
    {
        Application.OpenURL(_termsUrl);
        Invoke(_onTermsOpened);
    }

    public void Accept()
    {
        // Saved immediately rather than left to PlayerPrefs' own write on quit.
        PlayerPrefs.SetInt(ACCEPTED_KEY, 1);
        PlayerPrefs.Save();
        Invoke(_onAccepted);
        Close();
    }

    private void Close()
    {
        // Unity defers Destroy to the end of the frame, so _onClose still runs while the object
        // exists.
        Destroy(gameObject);
        Invoke(_onClose);
    }

    private void SetTexts(string title, string body, string terms, string accept)
    {
        // Each label is optional; null fields are skipped.
        if (TitleText != null) TitleText.text = title;
        if (BodyText != null) BodyText.text = body;
        if (TermsText != null) TermsText.text = terms;
        if (AcceptText != null) AcceptText.text = accept;
    }

    /// <summary>
    /// Invokes only non-null callbacks, so any of them can be left unset.
    /// </summary>
    private static void Invoke(Action action)
    {
        if (action != null) action();
    }
}
