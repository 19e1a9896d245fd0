/*
 * Swaps the sprite on a set of images by name and plays its intro and selected animation states.
 * SpritesId and Sprites are parallel arrays: the name's position in SpritesId picks the sprite at
 * the same position.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace Game.UI.Popups.Gameplay
{
    public class GameModeIconView : MonoBehaviour
    {
        public List<Image> Icons;
        public Animator Animator;
        public string[] SpritesId;
        public Sprite[] Sprites;

        /// <summary>
        /// Every image in Icons gets the same sprite and is resized to its native size.
        /// </summary>
        public void ShowIcon(string iconName)
        {
            foreach (var icon in Icons)
            {
                var index = System.Array.IndexOf(SpritesId, iconName);
                icon.sprite = Sprites[index];
                icon.SetNativeSize();
            }
        }

        public void PlayIn()
        {
            // Without an Animator the call does nothing.
            if (Animator != null)
            {
                Animator.Play("IconIn");
            }
        }

        public void PlaySelected()
        {
            if (Animator != null)
            {
                Animator.Play("IconSelectedIn");
            }
        }
    }
}   
