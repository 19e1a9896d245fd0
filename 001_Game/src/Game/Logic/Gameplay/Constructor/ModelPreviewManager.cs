/*
 * Scene singleton that owns one ModelPreview and switches the preview camera, its controller and
 * the preview container on or off. ShowModel turns them on and opens a popup carrying the
 * blueprint. Hide turns them off, detaches the camera's render texture and returns the voxels to
 * the pool.
 */
using UnityEngine;
using Game.GameData;
using Garvotor.Utils;
using Garvotor.UI;
using Game.UI;
using Garvotor.Tweening;

namespace Game.Logic.Gameplay.Constructor {
    public class ModelPreviewManager : MonoBehaviourSingleton<ModelPreviewManager> {

        public Transform hiddenContainer;
        public Transform previewContainer;
        public Camera camera;

        private ModelPreview modelPreview;

        protected override void Initialize()
        {
            modelPreview = new ModelPreview(hiddenContainer);
        }

        #region Show/Hide functions

        /// <summary>
        /// Does not build the model itself; it only passes the blueprint to the "WinStagePopup"
        /// popup.
        /// </summary>
        public void ShowModel(BlueprintDefinition bpDef)
        {
            SetVisible(true);
            ModelPreviewPopupParameters parameters = new ModelPreviewPopupParameters();
            parameters.bpDef = bpDef;
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("WinStagePopup", parameters);
        }

        public void Hide()
        {
            SetVisible(false);
            camera.targetTexture = null;
            modelPreview.Clear();
        }
        #endregion


        #region Private Methods

        private void SetVisible(bool visible)
        {
            // Includes inactive children; throws if no ModelPreviewCameraController exists below
            // this object.
            GetComponentInChildren<ModelPreviewCameraController>(true).enabled = visible;
            
            camera.gameObject.SetActive(visible);
            previewContainer.gameObject.SetActive(visible);
        }

        #endregion

    }
}
