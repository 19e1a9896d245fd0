/*
 * Lays out a single-platform blueprint level. Initialize stores the blueprint and takes its voxel
 * count. It then picks a platform prefab by whether the width and depth are even. Last, it creates
 * a voxels container centered on the parent, with an inner-voxels container beneath it. Platform
 * queries answer as one "default" platform. InitPlatform is virtual and CreatePlatform protected,
 * so subclasses can swap the platform prefab.
 */
using Garvotor.Utils;
using UnityEngine;
using Game.Facades;
using Game.GameData;
using Garvotor.Utils.Assets;

namespace Game.Logic.Gameplay.Constructor
{
	public class NormalModelsUsher : IGameplayModelsUsher
	{
		private const string platformsPrefabsPath = "Prefabs/Screens/Gameplay/";

		/// <summary>
		/// Read by InitPlatform and VoxelContainerPosition, so Initialize stores it before calling
		/// either.
		/// </summary>
		private Game.GameData.BlueprintDefinition bpDef;
		private Transform parent;
		private GameObject platform;
		private Transform VoxelsContainer;
		private Transform InnerVoxelContainer;

		private int totalVoxels;

		public NormalModelsUsher()
		{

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

		protected virtual void InitPlatform(Transform container, string platformTextureName)
		{
			// widthIsPar and depthIsPar are true for an even size. Width 10 with depth 11 picks
			// the 10x11 prefab turned 90 degrees. Width 11 with depth 10 uses it unturned.
			bool widthIsPar = bpDef.Width%2 == 0;
			bool depthIsPar = bpDef.Depth%2 == 0;

			if(widthIsPar && depthIsPar)
			{
				CreatePlatform(container, "plataforma10x10", Resources.Load<Texture>(platformTextureName));
			}
			else if(!widthIsPar && !depthIsPar)
			{
				CreatePlatform(container, "plataforma11x11", Resources.Load<Texture>(platformTextureName));
			}
			else
			{
				CreatePlatform(container, "plataforma10x11", Resources.Load<Texture>(platformTextureName), widthIsPar? 90 : 0);
			}
		}

		public void Initialize(BlueprintDefinition _bpDef, Transform container, string platformTextureName)
		{
			bpDef = _bpDef;
			parent = container;
			// Counts every entry of VoxelsDef, so the blueprint must carry a non-null voxel array.
			totalVoxels = _bpDef.VoxelsDef.Length;

			InitPlatform(container, platformTextureName);
			CreateVoxelContainers();
		}

		protected void CreatePlatform(Transform parent, string name, Texture texture, int rot = 0)
		{
			platform = MonoBehaviour.Instantiate(AssetsManager.LoadPrefab(platformsPrefabsPath + name));
			platform.transform.SetParent(parent, false);
			platform.transform.Rotate(0, rot, 0);
			GameObject model = platform.transform.Find("model").gameObject;
			model.GetComponent<MeshRenderer>().material.SetTexture("_MainTex",texture);

			// A turned platform gets its local x and z swapped, e.g. (1,0,2) becomes (2,0,1).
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
			VoxelsContainer = new GameObject().transform;
			VoxelsContainer.name = "VoxelsContainer";
			VoxelsContainer.parent = parent;

			InnerVoxelContainer = new GameObject().transform;
			InnerVoxelContainer.name = "InnerVoxelsContainer";
			// The inner container is a child of VoxelsContainer, so it moves along with the offset
			// set just below.
			InnerVoxelContainer.parent = VoxelsContainer.transform;

			VoxelsContainer.localPosition = VoxelContainerPosition;
		}

		private Vector3 VoxelContainerPosition {
			get {
				// Example: width 10 and depth 11 give -5 + 0.5 = -4.5 on x, and -5.5 + 0.5 = -5 on
				// z, so (-4.5, 0, -5).
				Vector3 v = new Vector3(PositionByVoxelCount(bpDef.Width), 0, PositionByVoxelCount(bpDef.Depth));
				if(bpDef.Width % 2 != 0)
					v.x += 0.5f;
				if(bpDef.Depth % 2 != 0)
					v.z += 0.5f;
				return v;
			}
		}

		public Transform GetVoxelsContainer(Vector3 position)
		{
			// Every position maps to the same container.
			return VoxelsContainer;
		}

		public bool IsBoundaryPosition(Vector3 position)
		{
			return false;
		}

		public Transform GetInnerVoxelContainer(Vector3 position)
		{
			return InnerVoxelContainer;
		}

		private float PositionByVoxelCount(int count)
		{
			return -count*0.5f + (count % 2 == 0? 0.5f : 0);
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
	}
}
