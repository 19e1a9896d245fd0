/*
 * Turns off a HUD currency button's interaction and hides its plus icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainHudCurrencyButton : MonoBehaviour
{
    public GameObject MoreIcon;

    public void DisableCurrencyButton()
    {
        gameObject.GetComponent<Button>().interactable = false;
        MoreIcon.SetActive(false);
    }
}
