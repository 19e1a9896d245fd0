/*
 * Badge that hides itself at zero or below and otherwise shows the count.
 */
using UnityEngine;

namespace Game.UI
{
    public class NotificationsCounter : MonoBehaviour
    {
        public TMPro.TMP_Text text;

        public void SetCount(int count)
        {
            gameObject.SetActive(count > 0);
            text.SetText(count.ToString());
        }
    }
}
