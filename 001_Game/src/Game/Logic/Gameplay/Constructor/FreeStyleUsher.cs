/*
 * Lays out a free-mode build area with no blueprint, sized 11 by 15 by 11 by default. Initialize
 * instantiates the free-mode platform prefab and applies the texture. It then builds a rotation
 * container under the parent, with floor and voxel containers beneath it. Both are offset so a
 * grid of SizeX by SizeZ unit cells is centered on the parent. Platform queries answer as a single
 * "default" platform. SetSize only changes the layout if called before Initialize, because the
 * offset is read once when the floor container is created.
 */
using Garvotor.Utils;
using UnityEngine;
using Game.Facades;
using Game.GameData;
using Garvotor.Utils.Assets;

namespace Game.Logic.Gameplay.Constructor
{
	public class FreeStyleUsher : IModelsUsher
	{
		private Transform parent;
		private GameObject platform;
		private Transform FloorVoxelsContainer;
		private Transform VoxelsRotationContainer;
		private Transform VoxelsContainer;

		/// <summary>
		/// Set to 0 in Initialize; nothing in this class raises it afterwards.
		/// </summary>
		private int totalVoxels;

		public FreeStyleUsher ()
		{
			SizeX = 11;
			SizeY = 15;
			SizeZ = 11;
		}

		public int SizeX { get; private set;}
		public int SizeY { get; private set;}
		public int SizeZ { get; private set;}

		public void SetSize(int x, int y, int z)
		{
			SizeX = x;
			SizeY = y;
			SizeZ = z;
		}

		public bool HasNextPlatform()
		{
			return false;
		}

		public void ShowNextPlatform()
		{
		}

		public string CurrentPlatformId()
		{
			return "default";
		}

		public int CurrentPlatformTotalVoxels()
		{
			return totalVoxels;
		}

		public Transform GetEmptyLevelParent()
		{
			return parent;
		}

		public void SetPlatformEnable(bool enable)
		{
			platform.SetActive(enable);
		}

		public PlatformController GetPlatformController()
		{
			return platform.GetComponent<PlatformController>();
		}

		public void Initialize(BlueprintDefinition _bpDef, Transform _parent, string platformTextureName)
		{
			parent = _parent;
			// Free mode starts with a zero voxel count, whatever the blueprint holds.
			totalVoxels = 0;

			CreatePlatform(_parent, "plataformaFreeMode", Resources.Load<Texture>(platformTextureName));
			CreateVoxelContainers();
		}

		private void CreatePlatform(Transform parent, string name, Texture texture, int rot = 0)
		{
			platform = MonoBehaviour.Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/FreeMode/" + name));
			platform.transform.SetParent(parent, false);
			platform.transform.Rotate(0, rot, 0);
			GameObject model = platform.transform.Find("model").gameObject;
			model.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", texture);

			// For a non-zero rotation the local x and z are swapped, e.g. (1,0,2) becomes (2,0,1);
			// here rot is 0, so this is skipped.
			if(rot != 0) {
				Vector3 position = platform.transform.localPosition;
				float z = position.z;
				position.z = position.x;
				position.x = z;

				platform.transform.localPosition = position;
			}
		}

		private void CreateVoxelContainers()
		{
			// Order matters: the floor container is parented to the rotation container, and the
			// voxels container copies the floor container's local position, so each must exist
			// before the next.
			CreateRotationContainer();
			CreateFloorVoxelsContainer();
			CreateVoxelsContainer();
		}

		private void CreateRotationContainer()
		{
			VoxelsRotationContainer = new GameObject().transform;
			VoxelsRotationContainer.name = "VoxelsRotationContainer";
			VoxelsRotationContainer.parent = parent;
			VoxelsRotationContainer.localPosition = Vector3.zero;
		}

		private void CreateFloorVoxelsContainer()
		{
			FloorVoxelsContainer = new GameObject().transform;
			FloorVoxelsContainer.name = "FloorVoxelsContainer";
			FloorVoxelsContainer.parent = VoxelsRotationContainer;
			FloorVoxelsContainer.localPosition = VoxelContainerPosition;
		}

		private void CreateVoxelsContainer()
		{
			VoxelsContainer = new GameObject().transform;
			VoxelsContainer.name = "VoxelsContainer";
			VoxelsContainer.parent = VoxelsRotationContainer;
			VoxelsContainer.localPosition = FloorVoxelsContainer.localPosition;
		}

		private Vector3 VoxelContainerPosition {
			get {
				// The axis offset works out to -(count-1)/2 either way: 11 gives -5.5 and then
				// +0.5 for odd, so -5. An even 10 gives -5 + 0.5 = -4.5. Cell centers at
				// 0..count-1 end up centered on the parent.
				Vector3 v = new Vector3(PositionByVoxelCount(this.SizeX), 0, PositionByVoxelCount(this.SizeZ));
				if(this.SizeX % 2 != 0)
					v.x += 0.5f;
				if(this.SizeZ % 2 != 0)
					v.z += 0.5f;
				return v;
			}
		}

		public Transform GetVoxelsContainer(Vector3 position)
		{
			// The position is not used: this overload returns the floor container, while the
			// parameterless overload returns the voxels container.
			return FloorVoxelsContainer;
		}

		public Transform GetVoxelsRotationContainer()
		{
			return VoxelsRotationContainer;
		}

		public Transform GetVoxelsContainer()
		{
			return VoxelsContainer;
		}

		public bool IsBoundaryPosition(Vector3 position)
		{
			return false;
		}

		public Transform GetInnerVoxelContainer(Vector3 position)
		{
			return null;
		}

		private float PositionByVoxelCount(int count)
		{
			// Adds 0.5 only for even counts; VoxelContainerPosition adds 0.5 for odd counts, so
			// both cases end up at the same formula.
			return -count * 0.5f + (count % 2 == 0 ? 0.5f : 0);
		}

		public void CenterAtPlatform(string platId, int x, int z)
		{
		}

		public void ShowAllPlatforms()
		{
		}

		public int NumWidthPlatforms
		{
			get
			{
				return 1;
			}
		}

		public int NumDepthPlatforms
		{
			get
			{
				return 1;
			}
		}

		public string GetPlatformId(Vector3 position)
		{
			return "default";
		}
	}
}
