/*
 * Inspector-editable text colours for the right (white) and wrong (red) states.
 */
using System;
using UnityEngine;

namespace Game.UI
{
    [Serializable]
    public class TextColorGameplayState
    {
        public Color RightColor = Color.white;
        public Color WrongColor = Color.red;
    }
}
