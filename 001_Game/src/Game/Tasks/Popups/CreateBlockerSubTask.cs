/*
 * Builds a half-transparent black full-screen blocker under the UI manager's popups container and
 * writes it into the task parameters under "prefab". Two objects are created. The first is a UI
 * object with an Image and a 2D box collider sized to the canvas reference resolution, stretched
 * to fill its parent. The second carries a 3D box collider under the same container.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tasks.Popups
{
    public class CreateBlockerSubTask : AbstractSubTask
    {
        /// <summary>
        /// An alpha of 0.5 gives the blocker image a half see-through black tint over whatever lies
        /// below it.
        /// </summary>
        private Color BlockerBlack = new Color(0, 0, 0, 0.5f);
        private GameObject popupBlocker;
        private Image popupBlockerImage;
        private RectTransform blockerTransform;
        private BoxCollider2D blockerCollider;
        private BoxCollider blockerCollider3D;
        
        public CreateBlockerSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) { }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            UIManager uiManager = MonoBehaviourSingleton<UIManager>.Instance;
            // Finds the GameObject named "Canvas" and takes the CanvasScaler on it or on a parent.
            // Its reference resolution sizes both colliders, so a scene without that object fails
            // here before anything is created.
            CanvasScaler canvasScaler = GameObject.Find("Canvas").transform.GetComponentInParent<CanvasScaler>();

            var blocker = new GameObject("BlockerTask", new[] { typeof(RectTransform) });
            blockerTransform = blocker.GetComponent<RectTransform>();
            blockerCollider = blocker.AddComponent<BoxCollider2D>();
            blockerCollider.size = canvasScaler.referenceResolution;

            popupBlockerImage = blocker.AddComponent<Image>();
            popupBlockerImage.color = BlockerBlack;
            // Passing false to SetParent keeps the local layout values instead of preserving the
            // world position, so the fill-parent step below works in the container's own space.
            blockerTransform.SetParent(uiManager.PopupsContainer, false);
            UIManager.SetRectTransformToFillParent(blockerTransform);


            var blocker3D = new GameObject("BlockerTask3D", new[] { typeof(RectTransform) });
            blockerCollider3D = blocker3D.AddComponent<BoxCollider>();
            blockerCollider3D.transform.SetParent(uiManager.PopupsContainer, false);
            blockerCollider3D.size = new Vector3(canvasScaler.referenceResolution.x, canvasScaler.referenceResolution.x, 1);

            // Only the 2D blocker object is written back; the 3D collider object is not stored in
            // any parameter.
            TrySetParameterValue("prefab", blocker);
            yield return null;
        }

        protected virtual string GetPrefabName()
        {
            var prefabName = TryGetParameterValue<string>("prefabName", null);
            return prefabName;
        }
    }

}
