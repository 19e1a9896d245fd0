/*
 * Parameter type for a screen that adds no data to UIBaseParameters.
 */
using Garvotor.UI;
using UnityEngine;

namespace Game.UI
{
    public class GlitchScreen2Parameters : UIBaseParameters
    {
    }
}
