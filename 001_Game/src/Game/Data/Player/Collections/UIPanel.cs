/*
 * Empty component with no behavior of its own.
 */
using UnityEngine;

namespace Game.Data.Player.Collections
{
    public class UIPanel : MonoBehaviour
    {
    }
}
