/*
 * A clickable floor tile that answers the voxel-controller interface with fixed values: no
 * definition, size 1, correct and obligatory. It owns at most one node, for its top side. Setup
 * places the tile one unit below the given position. If a top neighbor definition exists, Setup
 * also spawns a node under sphereContainer. Clicking that node reports this controller and the
 * side to the onCreate callback. The tint, visibility, view and highlight methods all pass through
 * to that single node.
 */
using System;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tweening;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Data;
using Game.Facades;
using Game.GameData;
using Game.UI;
using Game.Utils;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
	public class FloorVoxelController : ClickeableGameObject, IVoxelController
	{
		private Vector3 VoxelPosition;
		public VoxelDefinition topNeighborDefinition { get; private set;}
		private Action<IVoxelController, Voxel.Side> onCreate;
		public GameObject sphereContainer;
		public GameObject container;

        private VoxelNodeController nodeController;

        public Dictionary<Voxel.Side, VoxelDefinition> NeighborsDefinition{ get; set; }

        public bool IsVisible
        {
            get
            {
                // IsVisible and IsActiveAndEnabled both read Unity's isActiveAndEnabled, which
                // SetVisibility drives by activating or deactivating the GameObject.
                return isActiveAndEnabled;
            }
        }

        public VoxelDefinition Definition
        {
            get
            {
                return null;
            }
        }

        public bool IsOuterVoxel
        {
            get
            {
                return false;
            }
        }

        public string GetPlatformId
        {
            get
            {
                return String.Empty;
            }
        }

        public bool IsActiveAndEnabled
        {
            get
            {
                return isActiveAndEnabled;
            }
        }

        public string CurrentColor
        {
            get { return null; }
        }

        public Vector3 GetPosition()
		{
			return transform.localPosition;
		}

        public Vector3 GetWorldPosition()
        {
            return transform.position;
        }

        public int GetSize()
		{
			return 1;
		}

		public bool IsInnerVoxel()
		{
			return false;
		}

        public bool IsCorrect
        {
            get
            {
                return true;
            }
        }

        public void SetVisibility (bool isVisible, bool animate = false, string placeCorrectTaskName = "PlaceVoxel" ) {
			gameObject.SetActive (isVisible);
		}

		public void Setup (Vector3 position, Action<IVoxelController, Voxel.Side> onCreate, VoxelDefinition topNeighborDefinition ) {

			this.topNeighborDefinition = topNeighborDefinition;

			this.onCreate = onCreate;
			VoxelPosition = position;
			// The tile is shifted one unit down, e.g. a position of (2,0,3) puts the tile at
			// (2,-1,3).
			VoxelPosition += Vector3.down;
			transform.localPosition = VoxelPosition;

			// The node methods below (TintNode, ResetNodeTint, UpdateNode, the view and highlight
			// calls) use nodeController, so they need Setup to have been given a non-null top
			// neighbor definition.
			nodeController= CreateSphere(topNeighborDefinition, Voxel.Side.Top);

		}

		VoxelNodeController CreateSphere(VoxelDefinition neighborDefinition, Voxel.Side side)
		{
			if (neighborDefinition == null) {
				return null;
			}

			GameObject sphere = CreateNodeGameObject ();
            	
			// With worldPositionStays false, the prefab keeps its own local transform relative to
			// sphereContainer.
			sphere.transform.SetParent (sphereContainer.transform,false);
			VoxelNodeController controller = sphere.GetComponent<VoxelNodeController>();
			// The node starts tinted with the neighbor's color, and its clicks come back through
			// OnClickNode with the side it was built for.
			controller.Setup(neighborDefinition.Color, neighborDefinition, OnClickNode, OnHold, side); 

			return controller;
		}

        public void TintNode(string color)
        {
            nodeController.TintColor(color);
        }

        public void ResetNodeTint()
        {
            // Puts back the neighbor definition's color after a TintNode call.
            nodeController.TintColor(topNeighborDefinition.Color);
        }

		/// <summary>
		/// Subclasses override this to load a different node prefab, as
		/// UncoloredFloorVoxelController does.
		/// </summary>
		protected virtual GameObject CreateNodeGameObject()
		{
			return MonoBehaviour.Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/VoxelNode"));
		}

        public void UpdateNode (bool visible)
		{
			nodeController.SetVisible (visible);
		}

		void OnClickNode(Voxel.Side side)
		{
			// onCreate comes from Setup, so a click before Setup has nothing to call.
			onCreate.Invoke (this, side);
		}

		public void DisableRenderer()
		{
			// Deactivates the whole GameObject of the first child Renderer found, not just the
			// renderer component.
			GetComponentInChildren<Renderer> ().gameObject.SetActive (false);
		}

        public void ShowNodesView()
        {
            nodeController.ShowView();
        }

        public void HideNodesView()
        {
            nodeController.HideView();
        }

        public bool IsObligatoryVoxel(){
            return true;
        }

        public void UpdateSelectedColor(string color)
        {
            // NodeEx highlights the node when the color matches the neighbor's color and resets it
            // otherwise.
            NodeEx.OnColorSelected(nodeController, color);
        }

        public void HighlightAllNodes()
        {
            nodeController.HighlightAllNodes();
        }
    }
}
