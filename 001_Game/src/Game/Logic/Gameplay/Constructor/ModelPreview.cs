/*
 * Draws a blueprint's voxels as pooled renderer instances under a container given by the caller,
 * tints each one by its colour, and can add shadow planes under ground-level voxels. Create clears
 * the previous model, offsets the containers by the blueprint size and rebuilds. Clear returns
 * every shown voxel to the pool under the hidden container and destroys the shadow planes.
 */
using Game.GameData;
using Game.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor {

    public class ModelPreview
    {
        private BlueprintDefinition bpDef;
        private Transform container;

        private Transform hiddenContainer;
        private GameObject voxelPrefab;
        private GameObject shadowPrefab;
        /// <summary>
        /// Voxels currently shown; Clear moves them all back into pool.
        /// </summary>
        private Stack<Renderer> voxelsList = new Stack<Renderer>();

        // The model's voxels pool
        private Stack<Renderer> pool = new Stack<Renderer>();

        private Transform shadowContainer;

        /// <summary>
        /// Loads both prefabs once; poolInitialQty pre-creates that many hidden voxels, none by
        /// default.
        /// </summary>
        public ModelPreview(Transform hiddenContainer, int poolInitialQty = 0)
        {
            this.hiddenContainer = hiddenContainer;
            voxelPrefab = Garvotor.Utils.Assets.AssetsManager.LoadPrefab("Prefabs/Popups/Common/VoxelPreview");
            shadowPrefab = Garvotor.Utils.Assets.AssetsManager.LoadPrefab("Prefabs/Popups/Common/VoxelShadow");
            CreatePool(poolInitialQty);
        }

        // Method to create all of the pool's voxels
        private void CreatePool(int qty)
        {
            for (int i = 0; i < qty; i++)
            {
                pool.Push(CreateVoxel());
            }
        }

        // Method to create a voxel inside the hidden container
        private Renderer CreateVoxel()
        {
            GameObject voxel1 = Object.Instantiate(voxelPrefab, hiddenContainer);
            // The pool holds the Renderer found on the instance or its children, and later moves
            // that renderer's transform.
            return voxel1.GetComponentInChildren<Renderer>();
        }

        // Method to get a voxel from the pool if there is any left, else create a new one
        private Renderer GetFromPool()
        {
            if (pool.Count > 0)
                return pool.Pop();
            return CreateVoxel();
        }

        #region Create Functions

        /// <summary>
        /// Clear runs before the fields are replaced, so it empties the previous shadow container.
        /// The offset truncates toward zero: Width 7 gives (int)(-3.5) = -3.
        /// </summary>
        public void Create(BlueprintDefinition bpDef, Transform container, Transform shadowContainer = null)
        {
            Clear();
            this.shadowContainer = shadowContainer;
            this.bpDef = bpDef;
            this.container = container;

            this.container.localPosition = new Vector3((int)(-0.5 * bpDef.Width), 0, (int)(-0.5 * bpDef.Depth));

            if (shadowContainer != null)
            {
                // The shadow container is pushed a further 4 percent of the width along x and uses
                // 0.55 of the depth: Width 10 and Depth 10 give (-5.4, 0, -5).
                shadowContainer.localPosition = new Vector3((int)(-0.5 * bpDef.Width) - 0.04f*bpDef.Width, 0, (int)(-0.55 * bpDef.Depth));
            }

            Show();
        }

        // Method to remove all active voxels and push them to the pool
        public void Clear()
        {
            if (shadowContainer != null)
            {
                UnityUtils.DestroyChildren(shadowContainer);
                // Reset because CreateModel scales it to 1.1 after building, so new shadows are
                // placed at unit scale.
                shadowContainer.transform.localScale = Vector3.one;
            }
            // Voxels are reused rather than destroyed, while the shadow planes above are destroyed
            // each time.
            while (voxelsList.Count > 0)
            {
                Renderer element = voxelsList.Pop();
                element.transform.SetParent(hiddenContainer);
                pool.Push(element);
            }
        }

        #endregion

        public void Show()
        {
            CreateModel();
        }

        // Method to create the whole model from the proper blueprint and color each voxel with the proper color
        private void CreateModel()
        {
            foreach (VoxelDefinition voxel in bpDef.VoxelsDef)
                ShowVoxel(voxel.Position, voxel.Color);
            if (shadowContainer != null)
            {
                // Enlarges the finished shadow layout by 10 percent around the container's origin.
                shadowContainer.transform.localScale = Vector3.one * 1.1f;
            }
        }

        // Method to activate the voxel
        private void ShowVoxel(Vector3 position, string color)
        {
            Renderer voxel = GetFromPool();
            voxel.transform.SetParent(container);
            voxel.transform.localPosition = position;
            SetColor(voxel, color);
            voxelsList.Push(voxel);
            // Only voxels at height 0 get a shadow plane, placed at the voxel's own local
            // position.
            if (position.y == 0 && shadowContainer != null)
            {
                GameObject shadowPlane = Object.Instantiate(shadowPrefab, shadowContainer);
                shadowPlane.transform.localScale = Vector3.one;
                shadowPlane.transform.localPosition = position;
            }
        }

        private void SetColor(Renderer renderer, string color)
        {
            // The texture key is "preview" followed by the colour string from the blueprint.
            TextureChanger.Instance.TintTexture(renderer, string.Format("preview{0}", color));
        }
    }
}
