/*
 * Disables the settings button by deactivating its whole GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainHudSettingsButton : MonoBehaviour
{
    public void DisableSettingsButton()
    {
        gameObject.SetActive(false);
    }
}
