/*
 * Builds and edits a voxel model spread over one or more platforms; VoxelGameObject wraps one
 * instantiated voxel prefab with its controller, platform id and position.
 * BaseVoxelConstructor.Initialize loads prefabs, pools and placement sounds, then calls the
 * InitVoxelsMatrix and CreateFloorVoxels hooks that subclasses fill in. Two position-indexed
 * matrices are shared: VoxelsDefinitionMatrix holds the target model, and VoxelsControllersMatrix
 * holds the voxels created so far. A click on a voxel face flows through OnClickVoxel,
 * TryCreateVoxel and OnCreateVoxel, which reuses or creates the neighbour in that direction,
 * colours it and shows it, while a hold goes to OnRemoveVoxel. Pending fake incorrect voxels block
 * placement until each one is removed.
 */
using System;
using System.Collections.Generic;
using Garvotor.Locks.Definitions;
using Garvotor.TaskTriggers;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Facades;
using Game.GameData;
using Game.Managers;
using Game.Utils;
using UniRx;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class VoxelGameObject
    {
        public GameObject voxelGO;
        public VoxelController controller;
        public string platformId;
        public Vector3 position;

        /// <summary>
        /// There are two constructors because FreeStyleUsher picks the container without a
        /// position, while IGameplayModelsUsher picks it per position.
        /// </summary>
        public VoxelGameObject(GameObject prefab, FreeStyleUsher usherStrategy, Vector3 position)
        {
            voxelGO = UnityEngine.Object.Instantiate(prefab, usherStrategy.GetVoxelsContainer());
            controller = voxelGO.GetComponent<VoxelController>();
            platformId = usherStrategy.GetPlatformId(position);
            this.position = position;
        }

        public VoxelGameObject(GameObject prefab, IGameplayModelsUsher usherStrategy, Vector3 position)
        {
            voxelGO = UnityEngine.Object.Instantiate(prefab, usherStrategy.GetVoxelsContainer(position));
            controller = voxelGO.GetComponent<VoxelController>();
            platformId = usherStrategy.GetPlatformId(position);
            this.position = position;
        }
    }
    public class BaseVoxelConstructor : MonoBehaviour
    {
        protected const float ExplosionTimer = 2.2f;

        private GameObject _levelContainer;
        protected GameObject LevelContainer => _levelContainer;

        protected VoxelModelService VoxelModelService;

        /// <summary>
        /// Indexed [x][y][z] by integer voxel position; GetOrCreateVoxel treats a null entry as a
        /// place where no controller exists yet.
        /// </summary>
        protected List<List<List<VoxelController>>> VoxelsControllersMatrix;
        public List<List<List<VoxelController>>> ControllersMatrix => VoxelsControllersMatrix;

        /// <summary>
        /// The target model, read for a new voxel's definition and for its neighbour definitions.
        /// </summary>
        protected List<List<List<VoxelDefinition>>> VoxelsDefinitionMatrix;

        public List<VoxelController> ObligatoryVoxels { get; protected set; }
        /// <summary>
        /// Decides the prefab set in Initialize and the colouring in SetupCreatedVoxelColor.
        /// </summary>
        protected AutocolorRule autoColor = new AutocolorRule(false, true);

        protected List<FloorVoxelController> FloorVoxelsControllers;

        protected string SelectedColor;

        protected GameObject VoxelPrefab;
        private GameObject _nodePrefab;
        private GameObject _floorNodePrefab;

        public bool IsExploding { get; protected set; }

        protected MatrixHelper MatrixHelper;

        public BaseVoxelConstructor()
        {
            IsExploding = false;
        }

        private AudioClip[] _placeRightVoxelSfx;
        private AudioClip _placeExploitVoxel;
        /// <summary>
        /// Also the number of placement sounds loaded, Cube_OK_1 through Cube_OK_11.
        /// </summary>
        protected const int PlatformSizeLimit = 11;

        /// <summary>
        /// Subclasses set this before Initialize because it forms the particle pool path, which
        /// OnDestroy removes again.
        /// </summary>
        protected string _placeVoxelFXPool;

        /// <summary>
        /// While this list is non-empty, CanCreateVoxel refuses every placement; entries leave it
        /// only through OnRemoveFakeVoxel.
        /// </summary>
        protected List<IVoxelController> _fakeIncorrectVoxels;
        public IModelsUsher UsherStrategy { get; protected set; }
        public AutocolorRule AutoColor => autoColor;

        public virtual void Initialize(GameObject levelContainer)
        {
            _levelContainer = levelContainer;
            _fakeIncorrectVoxels = new List<IVoxelController>();
            MatrixHelper = new MatrixHelper();
            VoxelModelService = new VoxelModelService();

            // The uncoloured prefabs are used when the auto-colour rule tints uncoloured voxels;
            // the voxel, node and floor prefabs always switch together.
            if (autoColor.TintUncolored)
            {
                _nodePrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/VoxelNodeUncolored");
                VoxelPrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/VoxelUncolored");
                _floorNodePrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/UncoloredFloorVoxel");
            }
            else
            {
                VoxelPrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/Voxel");
                _nodePrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/VoxelNode");
                _floorNodePrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/FloorVoxel");
            }

            // Each pool starts with 5 instances and grows by increments.
            ResourceManager.Instance.InitPool($"Particles/{_placeVoxelFXPool}", 5, PoolInflationType.INCREMENT, 10);
            ResourceManager.Instance.InitPool("Prefabs/Screens/Gameplay/ErrorVoxel", 5, PoolInflationType.INCREMENT, 5);

            // Index i holds Cube_OK_{i+1}, so index 0 is Cube_OK_1; the whole array is handed to
            // each voxel's Setup.
            _placeRightVoxelSfx = new AudioClip[PlatformSizeLimit];
            for (int i = 0; i < _placeRightVoxelSfx.Length; i++)
            {
                _placeRightVoxelSfx[i] = Resources.Load<AudioClip>($"AudioClips/Fx/Cube_OK_{i + 1}");
            }

            _placeExploitVoxel = Resources.Load<AudioClip>("AudioClips/Fx/Cube_OK_exploit");

            // The matrices must exist before floor voxels are created, so these two hooks run last
            // and in this order.
            InitVoxelsMatrix();
            CreateFloorVoxels();
        }

        public virtual void UpdateGame()
        {
        }

        protected virtual void CreateFloorVoxels()
        {
        }

        protected FloorVoxelController CreateFloorVoxel(Vector3 position, VoxelDefinition topNeighborDefinition)
        {
            // Needs UsherStrategy to be assigned by the subclass. The floor voxel receives
            // OnClickVoxel and the definition above it, which GetNeighborColor reads for floor
            // clicks.
            GameObject floorVoxel = Instantiate(_floorNodePrefab, UsherStrategy.GetVoxelsContainer(position));
            FloorVoxelController controller = floorVoxel.GetComponent<FloorVoxelController>();
            controller.Setup(position, OnClickVoxel, topNeighborDefinition);
            return controller;
        }

        protected virtual void CreateInitialVoxels()
        {
        }

        protected virtual VoxelGameObject CreateVoxelGameObject(Vector3 position)
        {
            return null;
        }

        /// <summary>
        /// Depends on an overridden CreateVoxelGameObject, since the base version returns null.
        /// </summary>
        protected virtual VoxelController CreateVoxel(VoxelDefinition definition, bool isVisible, bool animate = false, bool canBeRemoved = true)
        {
            VoxelGameObject voxelGameObject = CreateVoxelGameObject(definition.Position);

            VoxelController voxel = voxelGameObject.controller;

            bool isBoundVoxel = UsherStrategy.IsBoundaryPosition(definition.Position);

            voxel.Setup(definition, OnClickVoxel, OnHoldClickVoxel, UpdateNeighbourNodes,
                _nodePrefab, _placeRightVoxelSfx, _placeExploitVoxel, _levelContainer, isBoundVoxel, voxelGameObject.platformId, canBeRemoved);

            // Registered by position so GetOrCreateVoxel and UpdateNeighbourNodes can find it
            // later.
            MatrixHelper.AddElement(VoxelsControllersMatrix, definition.Position, voxel);

            // Neighbour definitions come from the target model, but only those on this voxel's
            // platform are passed on; SetupVoxel then routes to the outer or inner hook.
            SetVoxelNeighbours(voxelGameObject, definition.Position);
            SetupVoxel(voxelGameObject);

            // Nodes are built from the controllers already present around this position.
            voxel.UpdateNodes(MatrixHelper.GetDirectNeighbours(VoxelsControllersMatrix, voxel.GetPosition()));
            voxel.SetVisibility(isVisible, animate, "PlaceVoxel");
            return voxel;
        }

        /// <summary>
        /// Fake voxels are never added to the controller matrix. They are tracked only in
        /// _fakeIncorrectVoxels, shown as wrongly coloured, and removed through OnRemoveFakeVoxel.
        /// </summary>
        protected virtual VoxelController CreateFakeIncorrectVoxel(VoxelDefinition definition, Vector3 position, bool isVisible, bool animate = false, bool canBeRemoved = true)
        {
            VoxelGameObject voxelGameObject = CreateVoxelGameObject(position);

            VoxelController voxel = voxelGameObject.controller;
            
            voxel.SetupFakeIncorrectVoxel(definition, position, OnRemoveFakeVoxel);
            voxel.SetIsRightColor(false);
            voxel.SetFakeVoxelVisibility(true);

            _fakeIncorrectVoxels.Add(voxel);

            return voxel;
        }

        /// <summary>
        /// Like a fake incorrect voxel, but it is not tracked in _fakeIncorrectVoxels, so it never
        /// blocks placement, and removing it only hides it.
        /// </summary>
        protected VoxelController CreteGlitchStormVoxel(VoxelDefinition definition, Vector3 position, bool isVisible, bool animate = false, bool canBeRemoved = true)
        {
            VoxelGameObject voxelGameObject = CreateVoxelGameObject(position);

            VoxelController voxel = voxelGameObject.controller;
            
            voxel.SetupFakeIncorrectVoxel(definition, position, OnRemoveGlitchStormVoxel);
            voxel.SetIsRightColor(false);
            voxel.SetGlitchStormVisibility(true);

            return voxel;
        }

        private void OnRemoveGlitchStormVoxel(IVoxelController controller)
        {
            ((VoxelController)controller).SetGlitchStormVoxelVisibility(false);
        }

        /// <summary>
        /// Removing the last fake voxel re-enables placement; every removal sets the session flag
        /// and re-checks the task triggers.
        /// </summary>
        protected virtual void OnRemoveFakeVoxel(IVoxelController controller)
        {
            ((VoxelController) controller).SetFakeVoxelVisibility(false);
            _fakeIncorrectVoxels.Remove(controller);
            SessionFlags.SetFlag(SessionFlagNames.FREESTYLE_VOXEL_PLACED.ToString(), true);
            MonoBehaviourSingleton<TaskTriggersManager>.Instance.CheckTriggers();
        }

        private void SetVoxelNeighbours(VoxelGameObject voxel, Vector3 position)
        {
            Dictionary<Voxel.Side, VoxelDefinition> neighbours = MatrixHelper.GetDirectNeighbours(VoxelsDefinitionMatrix, position);
            Dictionary<Voxel.Side, VoxelDefinition> neighboursOnSamePlatform = new Dictionary<Voxel.Side, VoxelDefinition>();
            foreach (Voxel.Side side in neighbours.Keys)
            {
                if (UsherStrategy.GetPlatformId(neighbours[side].Position) == voxel.platformId)
                {
                    neighboursOnSamePlatform.Add(side, neighbours[side]);
                }
            }

            voxel.controller.SetNeighbors(neighboursOnSamePlatform);
        }

        private void SetupVoxel(VoxelGameObject voxel)
        {
            if (voxel.controller.IsOuterVoxel)
            {
                SetupOuterVoxel(voxel.controller, voxel.voxelGO, voxel.position);
            }
            else
            {
                SetupInnerVoxel(voxel.controller, voxel.voxelGO, voxel.position);
            }
        }

        protected virtual void OnClickVoxel(IVoxelController controller, Voxel.Side side)
        {
            TryCreateVoxel(controller, side);
        }

        protected virtual bool PlacedVoxelIsIncorrect(IVoxelController controller, Voxel.Side side)
        {
            // Compares SelectedColor, which SetColorSelected must have set, against the target
            // colour of the clicked face's neighbour.
            return !SelectedColor.Equals(GetNeighborColor(controller, side));
        }

        private string GetNeighborColor(IVoxelController controller, Voxel.Side side)
        {
            // Floor voxels have no side map, so they use the definition above them whatever side
            // was clicked.
            if (controller is FloorVoxelController)
            {
                return ((FloorVoxelController)controller).topNeighborDefinition.Color;
            }
            return controller.NeighborsDefinition[side].Color;
        }

        private void TryCreateVoxel(IVoxelController controller, Voxel.Side side)
        {
            if (CanCreateVoxel(side))
            {
                OnCreateVoxel(controller, side);
            }
        }

        private bool CanCreateVoxel(Voxel.Side side)
        {
            // Side None marks a removal click, so no voxel is placed.
            if (IsRemovingVoxel(side))
            {
                return false;
            }

            if (AreFakeIncorrectsPlaced())
            {
                return false;
            }

            return true;
        }

        private bool AreFakeIncorrectsPlaced()
        {
            return _fakeIncorrectVoxels.Count > 0;
        }

        private static bool IsRemovingVoxel(Voxel.Side side)
        {
            return side == Voxel.Side.None;
        }

        protected virtual void OnHoldClickVoxel(IVoxelController controller)
        {
            OnRemoveVoxel(controller);
        }

        protected virtual void SetupOuterVoxel(VoxelController controller, GameObject voxelGO, Vector3 position)
        {
        }

        protected virtual void SetupInnerVoxel(VoxelController controller, GameObject voxelGO, Vector3 position)
        {
        }

        /// <summary>
        /// The neighbour is the clicked voxel's position plus one voxel size in the side's
        /// direction: (2,0,3) with direction (0,1,0) and size 1 gives (2,1,3). Components are cast
        /// to int for indexing. An existing controller is reused; otherwise a hidden, animated one
        /// is created for OnCreateVoxel to show.
        /// </summary>
        protected virtual VoxelController GetOrCreateVoxel(IVoxelController controller, Voxel.Side side)
        {
            Vector3 neighborPosition = controller.GetPosition();
            neighborPosition += Voxel.Direction[side] * controller.GetSize();
            
            VoxelDefinition definition = MatrixHelper.GetElement(VoxelsDefinitionMatrix, neighborPosition);
            
            if (VoxelsControllersMatrix[(int) neighborPosition.x][(int) neighborPosition.y][(int) neighborPosition.z] != null)
            {
                var neighbourController = VoxelsControllersMatrix[(int) neighborPosition.x][(int) neighborPosition.y][(int) neighborPosition.z];
                return neighbourController;
            }

            return CreateVoxel(definition, false, true, true);
        }

        /// <summary>
        /// For each target-model neighbour that already has a controller on the same platform,
        /// passes this voxel's position and the inverse of its visibility; neighbours on other
        /// platforms are only logged.
        /// </summary>
        protected virtual void UpdateNeighbourNodes(IVoxelController controller)
        {
            VoxelController voxel;
            foreach (Voxel.Side side in controller.NeighborsDefinition.Keys)
            {
                voxel = MatrixHelper.GetElement(VoxelsControllersMatrix, controller.NeighborsDefinition[side].Position);
            
                if (voxel != null)
                {
                    if (voxel.GetPlatformId == controller.GetPlatformId)
                    {
                        voxel.UpdateNode(controller.GetPosition(), !controller.IsVisible);
                    }
                    else
                    {
                        Debug.LogFormat("Voxels from differents platforms {0}/{1}", controller.GetPosition(), voxel.GetPosition());
                    }
                }
            }
        }

        protected virtual void InitVoxelsMatrix()
        {
        }

        protected virtual void OnRemoveVoxel(IVoxelController controller)
        {
        }

        private void OnCreateVoxel(IVoxelController controller, Voxel.Side side)
        {
            // Clicks during an explosion create nothing.
            if (IsExploding)
            {
                return;
            }

            VoxelController voxel = GetOrCreateVoxel(controller, side);

            SetupCreatedVoxelColor(voxel);

            // AnimateOnPlace lets subclasses turn off the placement animation.
            voxel.SetVisibility(true, AnimateOnPlace(), "PlaceVoxel");

            VoxelCreated(voxel);
        }

        protected virtual void SetupCreatedVoxelColor(VoxelController controller)
        {
            // With auto-colour on, the voxel gets either the default uncoloured tint or its own
            // target colour; otherwise it takes the player's selected colour.
            if (autoColor.Enabled)
            {
                SetAutoColor(controller);
            }
            else
            {
                controller.SetSelectedColor(SelectedColor);
            }
        }

        private void SetAutoColor(VoxelController controller)
        {
            if (autoColor.TintUncolored)
            {
                controller.TintColor(AbstractFacade<GameplayFacade>.Instance.GetUncoloredDefault());
            }
            else
            {
                controller.TintColor(controller.Definition.Color);
            }
        }

        protected virtual bool AnimateOnPlace()
        {
            return true;
        }

        protected virtual void VoxelCreated(IVoxelController controller)
        {
        }

        public void SetColorSelected(string color)
        {
            SelectedColor = color;
            // Pushes the new selection to every visible voxel and floor voxel.
            AllVisibleVoxels().Subscribe(node => node.UpdateSelectedColor(color));
        }

        protected void HighlightAllNodes()
        {
            AllVisibleVoxels().Subscribe(voxel => voxel.HighlightAllNodes());
        }

        protected void ResetAllNodes()
        {
            // Re-applies SelectedColor to every visible voxel and floor voxel.
            AllVisibleVoxels().Subscribe(node => node.UpdateSelectedColor(SelectedColor));
        }

        private IObservable<IVoxelController> AllVisibleVoxels()
        {
            // Merges the controller matrix, walked by ObserveElements with its true flag, with the
            // floor voxels, delivers them on the main thread and keeps only the visible ones;
            // FloorVoxelsControllers must be set by the time this runs.
            return Observable.Merge(MatrixHelper.ObserveElements(ControllersMatrix, true).Cast<VoxelController, IVoxelController>(),
                    FloorVoxelsControllers.ToObservable().Cast<FloorVoxelController, IVoxelController>())
                .ObserveOnMainThread().Where(node => node.IsVisible);
        }

        public virtual void OnBombPressed()
        {
            // The base version only calls ResetAll, which subclasses fill in.
            ResetAll();
        }

        protected virtual void ResetAll()
        {
        }

        protected virtual void OnDestroy()
        {
            // Removes the same two pools Initialize created, using the same paths.
            ResourceManager.Instance.RemovePool($"Particles/{_placeVoxelFXPool}");
            ResourceManager.Instance.RemovePool("Prefabs/Screens/Gameplay/ErrorVoxel");
        }
    }
}
