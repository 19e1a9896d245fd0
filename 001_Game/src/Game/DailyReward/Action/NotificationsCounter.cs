using TMPro;
using UnityEngine;

namespace Game.DailyReward.Action
{
    public class NotificationsCounter : MonoBehaviour
    {
        public TextMeshProUGUI text;
    }
}
