/*
 * Base for scene objects that pass Unity mouse press and release to the input manager. Each
 * carries a set of tags plus tap and hold hooks that subclasses can override.
 */
using System.Collections.Generic;
using Game.Inputs;
using UnityEngine;

namespace Game.Utils
{
    public abstract class ClickeableGameObject : MonoBehaviour
    {
        /// <summary>
        /// Starts with the default tag, and AddTag skips duplicates.
        /// </summary>
        private readonly List<string> tags = new List<string> { InputManager.DEFAULT_TAG };

        public IEnumerable<string> Tags
        {
            get { return tags; }
        }

        protected InputManager inputManager
        {
            get { return InputManager.Instance; }
        }

        public void AddTag(string tag)
        {
            if (!tags.Contains(tag)) tags.Add(tag);
        }

        public virtual void OnTap()
        {
        }

        public virtual void OnHold()
        {
        }

        /// <summary>
        /// Unity calls these only for objects that have a collider.
        /// </summary>
        private void OnMouseDown()
        {
            inputManager.MouseDown(this);
        }

        private void OnMouseUp()
        {
            inputManager.MouseUp(this);
        }
    }
}
