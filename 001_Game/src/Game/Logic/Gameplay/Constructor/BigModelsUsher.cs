/*
 * Splits a blueprint's footprint into a grid of platform tiles. Each tile has its own voxel
 * container, inner container, prefab platform and x/z limit rectangle, all stored under the same
 * two-character id. Initialize builds the tiles, shifts the limits to centre the blueprint, counts
 * the voxels that fall inside each limit, and shows tile "00". Lookups by position scan the limits
 * to pick a tile's containers or id. Only one tile is shown at a time: CenterAtPlatform parents
 * the chosen tile under parent, moves the rest under the "invisible" child, and offsets parent so
 * the chosen tile sits at the origin.
 */
using Game.GameData;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor {

    /// <summary>
    /// Rectangle of grid cells that includes From and excludes To on both x and z; SetLimits
    /// changes the fields after construction.
    /// </summary>
    class Limit
    {
        public int FromX;
        public int FromZ;
        public int ToX;
        public int ToZ;
        public Limit(int fromX, int fromZ, int toX, int toZ)
        {
            FromX = fromX;
            FromZ = fromZ;
            ToX = toX;
            ToZ = toZ;
        }

        /// <summary>
        /// Half-open test: with FromX 0 and ToX 10, x 9.5 is inside and x 10 belongs to the next
        /// tile.
        /// </summary>
        public bool IsInside(Vector3 position)
        {
            return position.x >= FromX && position.x < ToX && position.z >= FromZ && position.z < ToZ;
        }

        /// <summary>
        /// True when x equals the first or last column, or z equals the first or last row; the
        /// other axis is not compared with the range, and only exact float equality counts.
        /// </summary>
        public bool IsBoundary(Vector3 position)
        {
            bool isXBoundary = position.x == FromX || position.x == ToX - 1;
            bool isZBoundary = position.z == FromZ || position.z == ToZ - 1;

            return isXBoundary || isZBoundary;
        }

    }

    public class BigModelsUsher : IGameplayModelsUsher
    {
        /// <summary>
        /// Tiles are 10 cells wide, except the last tile of an odd dimension, which is 11; these
        /// sizes also scale tile offsets and parent shifts.
        /// </summary>
        private const float EVEN_PLATFORM_SIZE = 10;
        private const float ODD_PLATFORM_SIZE = 11;

        private BlueprintDefinition bpDef;

        private Transform parent;
        private GameObject platform;
        private Transform invisibleParent;


        /// <summary>
        /// All five dictionaries share the ids built in Initialize, the width index followed by the
        /// depth index, e.g. "21" for the third tile across and the second deep.
        /// </summary>
        private Dictionary<string, GameObject> Platforms;
        private Dictionary<string, Transform> VoxelsContainers;
        private Dictionary<string, Transform> InnerVoxelContainers;

        private Dictionary<string, int> TotalVoxels;
        private Dictionary<string, Limit> Limits;

        private string currentPlatformId;
        /// <summary>
        /// Ids in creation order, with the width index in the outer loop and the depth index in the
        /// inner loop; ShowNextPlatform walks this list.
        /// </summary>
        private List<string> platformsOrder;

        /// <summary>
        /// Kept as the floats returned by Mathf.Ceil so the loop comparisons in Initialize use them
        /// directly; the properties truncate them to int.
        /// </summary>
        private float numWidthPlatforms;
        private float numDepthPlatforms;
        public string CurrentPlatformId()
        {
            return currentPlatformId;
        }

        /// <summary>
        /// Valid only after Initialize, which fills TotalVoxels and sets the current id.
        /// </summary>
        public int CurrentPlatformTotalVoxels()
        {
            return TotalVoxels[currentPlatformId];
        }

        public int NumWidthPlatforms
        {
            get
            {
                return (int)numWidthPlatforms;
            }
        }

        public int NumDepthPlatforms
        {
            get
            {
                return (int)numDepthPlatforms;
            }
        }
		
		/// <summary>
		/// Order matters here. bpDef and the tile counts must be set before CreateVoxelContainer
		/// reads VoxelContainerPosition, every Limit must exist before SetLimits shifts it, and
		/// CountTotalVoxels must run on the shifted limits. Example: Width 21 and Depth 20 give 3
		/// by 2 tiles with ids 00, 01, 10, 11, 20 and 21, where tiles 20 and 21 are 11 cells wide.
		/// </summary>
		public void Initialize(BlueprintDefinition _bpDef, Transform _parent, string platformTextureName)
		{
			bpDef = _bpDef;
            parent = _parent;
            // Tiles not on screen are parked under this child; CenterAtPlatform fails if parent
            // has no child named "invisible".
            invisibleParent = parent.Find("invisible");

            bool isWidthEven = bpDef.Width % 2 == 0;
            bool isDepthEven = bpDef.Depth % 2 == 0;

            // Width 25 gives ceil(2.5) = 3 tiles; width 20 gives exactly 2.
            numWidthPlatforms = Mathf.Ceil(bpDef.Width / EVEN_PLATFORM_SIZE);
            numDepthPlatforms = Mathf.Ceil(bpDef.Depth / EVEN_PLATFORM_SIZE);

            Platforms = new Dictionary<string, GameObject>();
            VoxelsContainers = new Dictionary<string, Transform>();
            InnerVoxelContainers = new Dictionary<string, Transform>();
            TotalVoxels = new Dictionary<string, int>();
            Limits = new Dictionary<string, Limit>();
            platformsOrder = new List<string>();

            string platformId = "00";
            for (int i = 1; i <= numWidthPlatforms; i++)
            {
                for (int j = 1; j <= numDepthPlatforms; j++)
                {
                    // Only the last tile of an odd dimension gets 11; every other tile is 10.
                    int width = (i == numWidthPlatforms && !isWidthEven) ? (int)ODD_PLATFORM_SIZE : (int)EVEN_PLATFORM_SIZE;
                    int depth = (j == numDepthPlatforms && !isDepthEven) ? (int)ODD_PLATFORM_SIZE : (int)EVEN_PLATFORM_SIZE;

                    platformId = string.Format("{0}{1}", i - 1, j - 1);
                    // An 11-wide, 10-deep tile uses the 10x11 prefab with no rotation, while every
                    // other tile loads a prefab named after its own size and is turned 90 degrees.
                    if (depth == (int)EVEN_PLATFORM_SIZE && width == (int)ODD_PLATFORM_SIZE)
                    {
                        //en este caso la plataforma es especial (10 x 11)
                        CreateVoxelContainer(platformId, (i - 1) * 10, (j - 1) * 10, (i - 1) * 10 + (int)ODD_PLATFORM_SIZE, (j - 1) * 10 + (int)EVEN_PLATFORM_SIZE);
                        Platforms.Add(platformId, CreatePlatform(
                        parent, "plataforma10x11", Resources.Load<Texture>(platformTextureName), (int)ODD_PLATFORM_SIZE, (int)EVEN_PLATFORM_SIZE, (i - 1), (j - 1)));
                    }
                    else
                    {
                        // Limits start at the index times 10, so an 11-cell last tile reaches one
                        // cell past the 10-cell grid, e.g. the third tile spans x 20 to 31.
                        CreateVoxelContainer(platformId, (i - 1) * 10, (j - 1) * 10, (i - 1) * 10 + width, (j - 1) * 10 + depth);
                        Platforms.Add(platformId, CreatePlatform(parent, string.Format("plataforma{0}x{1}", width, depth), Resources.Load<Texture>(platformTextureName), width, depth, (i - 1), (j - 1), 90));
                    }
                    platformsOrder.Add(platformId);
                }
            }
            SetLimits(isWidthEven, isDepthEven);
            // Sets currentPlatformId, which every public query after Initialize relies on.
            CenterAtPlatform("00", 0, 0);

			foreach(string key in platformsOrder)
			{
            	CountTotalVoxels(key, bpDef);
			}

        }

        /// <summary>
        /// The tile grid can be wider than the blueprint, so every limit is moved back by half the
        /// extra cells. Example: Width 21 gives 3 tiles and a total of 3 * 10 + 1 = 31 cells, so
        /// adjustX is (31 - 21) / 2 = 5 and the third tile then spans x 15 to 26.
        /// </summary>
        private void SetLimits(bool isWidthEven, bool isDepthEven)
        {
            int totalWidthSize = (int)numWidthPlatforms * (int)EVEN_PLATFORM_SIZE + (isWidthEven ? 0 : 1);
            int totalDepthSize = (int)numDepthPlatforms * (int)EVEN_PLATFORM_SIZE + (isDepthEven ? 0 : 1);

            int adjustX = (totalWidthSize - bpDef.Width) / 2;
            int adjustZ = (totalDepthSize - bpDef.Depth) / 2;

            foreach(string key in Limits.Keys)
            {
                Limit limit = Limits[key];
                limit.FromX -= adjustX;
                limit.ToX -= adjustX;
                limit.FromZ -= adjustZ;
                limit.ToZ -= adjustZ;
            }

        }


        /// <summary>
        /// Counts the blueprint voxels whose position falls inside the tile's shifted limit;
        /// CurrentPlatformTotalVoxels reads the stored result.
        /// </summary>
        private void CountTotalVoxels(string platformId, BlueprintDefinition bpDef)
        {
            int totalVoxels = 0;
            foreach (VoxelDefinition voxelDef in bpDef.VoxelsDef)
            {
                if (Limits[platformId].IsInside(voxelDef.Position))
                {
                    totalVoxels++;
                }
            }
            TotalVoxels[platformId] = totalVoxels;
        }


        public bool HasNextPlatform()
        {
            // If the current id is not in the list, IndexOf gives -1, which still reports a next
            // tile whenever the list is non-empty.
            return platformsOrder.IndexOf(currentPlatformId) < platformsOrder.Count - 1;
        }

        /// <summary>
        /// Moves to the next tile in creation order and wraps to the first after the last. Each
        /// character of the id is parsed as one digit; the second is passed as x and the first as
        /// z, so id "12" calls CenterAtPlatform with x 2 and z 1.
        /// </summary>
        public void ShowNextPlatform()
        {
            string platId;
            if (HasNextPlatform())
            {
                platId = platformsOrder[platformsOrder.IndexOf(currentPlatformId) + 1];
            }
            else
            {
                platId = platformsOrder[0];
            }

            Debug.LogFormat("Show next platform: current {0} - next {1}", currentPlatformId, platId);
            CenterAtPlatform(platId, int.Parse(platId[1].ToString()), int.Parse(platId[0].ToString()));
        }


        /// <summary>
        /// Stores the new object in the platform field as well as returning it. An even size steps
        /// by its own size and an odd size by size minus 0.5, so row 2 of 11-wide tiles sits at x
        /// 21 and row 2 of 10-wide tiles at x 20. SetParent with false keeps the prefab's local y.
        /// </summary>
        private GameObject CreatePlatform(Transform parent, string name, Texture texture, int w, int d, int row, int col, int rot = 0)
        {
            platform = Object.Instantiate(Garvotor.Utils.Assets.AssetsManager.LoadPrefab(string.Format("Prefabs/{0}", name)));
            platform.transform.SetParent(parent, false);
            float x = row * (w % 2 == 0 ? w : w - 0.5f);
            float y = col * (d % 2 == 0 ? d : d - 0.5f);
            Vector3 pos = new Vector3(x, platform.transform.localPosition.y, y);
            platform.transform.localPosition = pos;
            platform.transform.Rotate(0f, rot, 0);
            platform.name = string.Format("plat{0}{1}_{2}", row, col, platform.name);
            // Expects a child named "model" with a MeshRenderer; .material gives each tile its own
            // material instance for the texture.
            platform.transform.Find("model").GetComponent<MeshRenderer>().material.SetTexture("_MainTex", texture);
            return platform;
        }

        /// <summary>
        /// Creates an outer container under parent with an inner container as its child and places
        /// the outer one at VoxelContainerPosition. Both are registered with the limit under the
        /// same id; Add throws on a duplicate id.
        /// </summary>
        private void CreateVoxelContainer(string name, int fromX, int fromZ, int toX, int toZ)
        {
            Transform voxelsContainer = new GameObject().transform;
            voxelsContainer.name = string.Format("VoxelsContainer_{0}", name);
            voxelsContainer.parent = parent;

            Transform innerVoxelsContainer = new GameObject().transform;
            innerVoxelsContainer.name = string.Format("InnerVoxelsContainer_{0}", name);
            innerVoxelsContainer.parent = voxelsContainer;

            voxelsContainer.localPosition = VoxelContainerPosition;

            VoxelsContainers.Add(name, voxelsContainer);
            InnerVoxelContainers.Add(name, innerVoxelsContainer);
            Limits.Add(name, new Limit(fromX, fromZ, toX, toZ));
        }

        /// <summary>
        /// Returns the container of the first limit found that contains the position, or tile 00's
        /// container when none does.
        /// </summary>
        public Transform GetVoxelsContainer(Vector3 position)
        {
            foreach (string key in Limits.Keys)
            {
                if (Limits[key].IsInside(position))
                {
                    return VoxelsContainers[key];
                }
            }
            return VoxelsContainers["00"];
        }

        /// <summary>
        /// True if the position lies on an edge row or column of any tile, as defined by
        /// Limit.IsBoundary.
        /// </summary>
        public bool IsBoundaryPosition(Vector3 position)
        {
            foreach (string key in Limits.Keys)
            {
                if (Limits[key].IsBoundary(position))
                {
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// Same scan as GetVoxelsContainer, but returns the literal "default" instead of falling
		/// back to tile 00.
		/// </summary>
		public string GetPlatformId(Vector3 position)
		{
			foreach (string key in Limits.Keys)
            {
                if (Limits[key].IsInside(position))
                {
                    return key;
                }
            }

			return "default";
		}
        /// <summary>
        /// Falls back to tile 00's inner container when no limit contains the position.
        /// </summary>
        public Transform GetInnerVoxelContainer(Vector3 position)
        {
            foreach (string key in Limits.Keys)
            {
                if (Limits[key].IsInside(position))
                {
                    return InnerVoxelContainers[key];
                }
            }
            return InnerVoxelContainers["00"];
        }

        /// <summary>
        /// Local offset shared by all voxel containers. Example: Width 20 gives 2 tiles, (2 - 1) *
        /// 10 / 2 = 5, plus PositionByVoxelCount(20) = -9.5, so x = -4.5. Width 21 gives 3 tiles, 2
        /// * 11 / 2 = 11, plus -10.5, plus the odd-size 0.5, so x = 1.
        /// </summary>
        private Vector3 VoxelContainerPosition
        {
            get
            {
                float x = (numWidthPlatforms - 1) * (bpDef.Width % 2 == 0 ? EVEN_PLATFORM_SIZE : ODD_PLATFORM_SIZE) / 2;
                float y = (numDepthPlatforms - 1) * (bpDef.Depth % 2 == 0 ? EVEN_PLATFORM_SIZE : ODD_PLATFORM_SIZE) / 2;

                Vector3 voxelContainerPosition = new Vector3(x + PositionByVoxelCount(bpDef.Width), 0, y + PositionByVoxelCount(bpDef.Depth));
                if (bpDef.Width % 2 != 0)
                {
                    voxelContainerPosition.x += 0.5f;
                }
                if (bpDef.Depth % 2 != 0)
                {
                    voxelContainerPosition.z += 0.5f;
                }

                return voxelContainerPosition;
            }
        }

        /// <summary>
        /// Half the count, negated, then raised by 0.5 when the count is even: 20 gives -9.5 and 21
        /// gives -10.5.
        /// </summary>
        private float PositionByVoxelCount(int count)
        {
            return (-count * 0.5f) + (count % 2 == 0 ? 0.5f : 0);
        }

        /// <summary>
        /// SetParent with false keeps each object's local position, so moving it between parent and
        /// the invisible holder does not shift it. Parent is then offset using z for its x axis and
        /// x for its z axis, each multiplied by 10 or 11 depending on blueprint parity; e.g. x 2
        /// and z 1 on an even blueprint move parent to (-10, 0, -20).
        /// </summary>
        public void CenterAtPlatform(string platId, int x, int z)
        {
            Debug.Log("Center at: " + platId + "(" + x + "," + z + ")");
            foreach (string key in Limits.Keys)
            {
                VoxelsContainers[key].SetParent(key == platId ? parent : invisibleParent, false);
                Platforms[key].transform.SetParent(key == platId ? parent : invisibleParent, false);
            }

            parent.transform.localPosition = new Vector3(
                (-z * (bpDef.Width % 2 == 0 ? EVEN_PLATFORM_SIZE : ODD_PLATFORM_SIZE)),
                0,
                ((-x * (bpDef.Depth % 2 == 0 ? EVEN_PLATFORM_SIZE : ODD_PLATFORM_SIZE)))
                );


            currentPlatformId = platId;
        }

        /// <summary>
        /// Reparents every tile under parent without moving parent or changing currentPlatformId.
        /// </summary>
        public void ShowAllPlatforms()
        {
            foreach (string key in Limits.Keys)
            {
                VoxelsContainers[key].SetParent(parent, false);
                Platforms[key].transform.SetParent(parent, false);
            }
        }

        public Transform GetEmptyLevelParent()
        {
            return parent;
        }

        /// <summary>
        /// Affects only the object in the platform field, which CreatePlatform overwrites on each
        /// call, so after Initialize it is the last tile created.
        /// </summary>
        public void SetPlatformEnable(bool enable)
        {
            platform.SetActive(enable);
        }

        /// <summary>
        /// For the big usher we don't need a platform controller
        /// </summary>
        public PlatformController GetPlatformController()
        {
            return (null);
        }
    }
}
