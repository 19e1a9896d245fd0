/*
 * Writes the build's version name into a text field, with "v " in front, each time UpdateValues is
 * called.
 */
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class HUDVersion : MonoBehaviour
    {
        public TMP_Text versionText;

        public void UpdateValues()
        {
            versionText.SetText(string.Format("v {0}", new Garvotor.CI.VersionName().Get));
        }
    }
}
