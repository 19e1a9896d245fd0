/*
 * Runs a free-form voxel editor on a fixed 11 by 15 by 11 grid. Clicks attach, erase or paint
 * cubes depending on the current brush, and model-wide commands rotate, move, flip, recolor, load
 * or explode the build. The list of visible voxel controllers is the shared state: the rotation,
 * movement and flip calculators are built around that same list, undo snapshots are taken from it
 * before each change, and validation and the bomb check read it. Most model-wide edits capture
 * definitions, hide the current voxels, then rebuild them through CreateOrReuseVoxel. Initialize
 * must run before any other call.
 */
using Garvotor.Utils;
using Game;
using Game.GameData;
using Game.Logic;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Logic.FreeMode;
using System.Linq;
using Game.GameData.BlueprintGenerator;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Logic.FreeMode.TransformationsCalculators;
using Garvotor.Tasks;

namespace Game.Logic.Gameplay.Constructor
{
    public class FreeVoxelConstructor : BaseVoxelConstructor
    {
        /// <summary>
        /// Grid size in cells per axis; valid indices run from 0 to MAX minus one, and both
        /// matrices and the calculators are sized from these.
        /// </summary>
        public const int MAX_X = 11;
        public const int MAX_Y = 15;
        public const int MAX_Z = 11;

        /// <summary>
        /// Keys of the dictionary built by CalculateOffsets and read back in LoadModel.
        /// </summary>
        private const string OFFSET_X = "offsetX";
        private const string OFFSET_Z = "offsetZ";

        /// <summary>
        /// Holds snapshots of the visible voxels, taken before each edit, so Undo can rebuild the
        /// previous model.
        /// </summary>
        private readonly UndoRedoManager _undoRedoManager = new UndoRedoManager();
        ModelRotationCalculator _modelRotationCalculator;
        ModelMovementCalculator _modelMovementCalculator;
        ModelFlipCalculator _modelFlipCalculator;
        public BrushTypes CurrentBrushType { get; set; }

        public bool IsPlaying { get; protected set; }

        public bool ReadyToStartPlaying { get; protected set; }

        public FreeModeData FreeModeData { get; private set; }

        /// <summary>
        /// Each calculator is given this same list instance, so it must be created before
        /// CreateTransformationCalculators and must never be replaced by a new list afterwards.
        /// </summary>
        List<VoxelController> _currentVisibleVoxels;

        BlueprintDefGenerator _blueprintDefGenerator;

        /// <summary>
        /// Set by MakeColorsInvisible after its delay; FinalizeExplosionMode polls it before
        /// finishing the bomb reset.
        /// </summary>
        private bool alreadyInvisible;

        public void StartBuilding()
        {
            IsPlaying = true;
        }

        public void StartingGame()
        {
            ReadyToStartPlaying = false;
        }

        /// <summary>
        /// Order matters here: the visible list must exist before the calculators capture it, and
        /// the usher must be a FreeStyleUsher before the rotation calculator casts it. Everything
        /// is prepared before base.Initialize runs.
        /// </summary>
        public override void Initialize(GameObject levelContainer)
        {
            IsPlaying = false;
            ReadyToStartPlaying = true;

            _currentVisibleVoxels = new List<VoxelController>();
            _blueprintDefGenerator = new BlueprintDefGenerator();

            UsherStrategy = new FreeStyleUsher();
            (UsherStrategy as FreeStyleUsher).SetSize(MAX_X, MAX_Y, MAX_Z);
            UsherStrategy.Initialize(null, transform.Find("PlataforAnim"), "Textures/Platforms/freeModePlatform");

            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateFreeMode().Camera.PanController = GetComponent<GameplayPanController>();

            CreateTransformationCalculators();

            FreeModeData = new FreeModeData();

            _placeVoxelFXPool = "PlaceVoxelFreeMode";

            base.Initialize(levelContainer);
        }

        public override void UpdateGame()
        {
            // Adds each frame's delta time, so the stored elapsed time grows only while this is
            // called.
            FreeModeData.IncrementElapsedTime(Time.deltaTime);
        }

        private void CreateTransformationCalculators()
        {
            Vector3 modelMaxSize = new Vector3(MAX_X, MAX_Y, MAX_Z);
            _modelRotationCalculator = new ModelRotationCalculator(_currentVisibleVoxels, modelMaxSize, (FreeStyleUsher) UsherStrategy);
            _modelMovementCalculator = new ModelMovementCalculator(_currentVisibleVoxels, modelMaxSize);
            _modelFlipCalculator = new ModelFlipCalculator(_currentVisibleVoxels, modelMaxSize);
        }

        protected override void InitVoxelsMatrix()
        {
            // Only the definitions are filled below; controller cells stay as InitMatrix leaves
            // them, and a non-null cell is what later code treats as an existing voxel.
            VoxelsControllersMatrix = MatrixHelper.InitMatrix<VoxelController>(MAX_X, MAX_Y, MAX_Z);
            VoxelsDefinitionMatrix = MatrixHelper.InitMatrix<VoxelDefinition>(MAX_X, MAX_Y, MAX_Z);

            for (int x = 0; x < MAX_X; x++)
            {
                for (int y = 0; y < MAX_Y; y++)
                {
                    for (int z = 0; z < MAX_Z; z++)
                    {
                        // Every cell starts with a black definition, which CreateVoxel(int, int,
                        // int) later uses as its template.
                        VoxelsDefinitionMatrix[x][y][z] = new FreeVoxelDefinition(x, y, z, "#000000");
                    }
                }
            }
        }

        public void LoadModel(BlueprintDefinition bpDef)
        {
            // Centers the blueprint on the grid in x and z; y is not shifted, so the model keeps
            // its height above the floor.
            var offsets = CalculateOffsets(bpDef);
            foreach (VoxelDefinition voxelDef in bpDef.VoxelsDef)
            {
                Vector3 newPosition = new Vector3(voxelDef.Position.x + offsets[OFFSET_X], voxelDef.Position.y,
                    voxelDef.Position.z + offsets[OFFSET_Z]);
                // The blueprint's own definitions are changed in place, so they keep the shifted
                // positions after loading.
                voxelDef.Position = newPosition;
                CreateOrReuseVoxel(voxelDef, newPosition);
            }
        }

        private Dictionary<string, int> CalculateOffsets(BlueprintDefinition bpDef)
        {
            bool widthIsEven = bpDef.Width % 2 == 0;
            bool depthIsEven = bpDef.Depth % 2 == 0;

            // The limit is 10 for an even size and 11 for an odd one. Width 4 gives (10 - 4) / 2 =
            // 3; width 5 gives (11 - 5) / 2 = 3; width 3 gives (11 - 3) / 2 = 4, using integer
            // division.
            int x = (MAX_X - 1) + (!widthIsEven ? 1 : 0);
            int z =  (MAX_Z - 1) + (!depthIsEven ? 1 : 0);

            int h_offset = (x - bpDef.Width) / 2;
            int z_offset = (z - bpDef.Depth) / 2;

            return new Dictionary<string, int>
            {
                { OFFSET_X, h_offset },
                { OFFSET_Z, z_offset },
            };
        }

        protected override VoxelGameObject CreateVoxelGameObject(Vector3 position)
        {
            return new VoxelGameObject(VoxelPrefab, UsherStrategy as FreeStyleUsher, position);
        }

        protected override void CreateFloorVoxels()
        {
            FloorVoxelsControllers = new List<FloorVoxelController>();

            // Builds one floor controller for each cell of the y = 0 layer. Their renderers are
            // hidden, so the floor takes clicks without being drawn.
            List<VoxelDefinition> floorVoxels = MatrixHelper.GetElementsByY(VoxelsDefinitionMatrix, 0);
            foreach (VoxelDefinition floorVoxelDef in floorVoxels)
            {
                FloorVoxelController floorController = CreateFloorVoxel(floorVoxelDef.Position, floorVoxelDef);
                floorController.DisableRenderer();
                FloorVoxelsControllers.Add(floorController);
            }
        }

        protected override void OnClickVoxel(IVoxelController controller, Voxel.Side side)
        {
            // A brush value other than these three makes a click do nothing.
            switch (CurrentBrushType)
            {
                case BrushTypes.Attach:
                    AttachVoxel(controller, side);
                    break;
                case BrushTypes.Erase:
                    EraseVoxel(controller);
                    break;
                case BrushTypes.Paint:
                    PaintVoxel(controller);
                    break;
            }
        }

        private void AttachVoxel(IVoxelController controller, Voxel.Side side)
        {
            // The check runs before SaveState, so a rejected click adds no undo snapshot.
            if (!CanAttachVoxel(controller, side)) return;
            _undoRedoManager.SaveState(_currentVisibleVoxels);
            base.OnClickVoxel(controller, side);
            // Reads the controller the base click just placed in the target cell, so it must run
            // after base.OnClickVoxel.
            PlayPlaceVoxelAnimation(controller, side);
        }

        private bool CanAttachVoxel(IVoxelController controller, Voxel.Side side)
        {
            // Placing below a voxel is never allowed.
            if (side == Voxel.Side.Down) return false;

            Vector3 position = controller.GetPosition();
            position += Voxel.Direction[side] * controller.GetSize(); // Posicion del cubo nuevo
            // The target cell must lie inside the grid on every axis. Beyond that, a cell with no
            // controller, or with an inactive one, counts as free.
            if (position.x < 0 || position.y < 0 || position.z < 0 ||
                position.x >= MAX_X || position.y >= MAX_Y || position.z >= MAX_Z) return false;
            VoxelController neighbourController = VoxelsControllersMatrix[(int)position.x][(int)position.y][(int)position.z];
            return neighbourController == null || !neighbourController.isActiveAndEnabled;
        }

        private void PlayPlaceVoxelAnimation(IVoxelController controller, Voxel.Side side)
        {
            Vector3 position = controller.GetPosition();
            position += Voxel.Direction[side] * controller.GetSize(); // Posicion del cubo nuevo
            VoxelsControllersMatrix[(int)position.x][(int)position.y][(int)position.z].PlayFreeModePlacingFx();
        }

        private void EraseVoxel(IVoxelController controller)
        {
            // Only real voxels can be erased; floor controllers and other IVoxelController types
            // are ignored before any undo snapshot is taken.
            if (!(controller is VoxelController)) return;
            _undoRedoManager.SaveState(_currentVisibleVoxels);
            base.OnHoldClickVoxel(controller);
            // This counts eraser-tool uses; OnRemoveVoxel keeps its own separate count of removed
            // voxels.
            FreeModeData.IncrementToolErasedVoxels();
        }

        private void PaintVoxel(IVoxelController controller)
        {
            if (!(controller is VoxelController)) return;
            _undoRedoManager.SaveState(_currentVisibleVoxels);
            // The stored definition is replaced first, so the cell's data carries the new color,
            // and then the displayed color is changed.
            ResetVoxelColorDefinition(controller.GetPosition());
            (controller as VoxelController).SetSelectedColor(SelectedColor);
            FreeModeData.IncrementPaintedVoxels();
        }

        protected override VoxelController GetOrCreateVoxel(IVoxelController controller, Voxel.Side side)
        {
            Vector3 position = controller.GetPosition();
            position += Voxel.Direction[side] * controller.GetSize(); // Posicion del cubo nuevo

            // If a controller is already stored at the target cell, its definition takes the
            // selected color before the base reuses or creates it.
            ResetVoxelColorDefinition(position);

            VoxelController voxelController = base.GetOrCreateVoxel(controller, side);

            // Every voxel placed by a click joins the visible list, so undo, movement and bomb
            // logic see it.
            _currentVisibleVoxels.Add(voxelController);

            return voxelController;
        }

        private void ResetVoxelColorDefinition(Vector3 position)
        {
            // An empty cell is left unchanged; only an existing controller gets a fresh definition
            // with the selected color.
            if (VoxelsControllersMatrix[(int)position.x][(int)position.y][(int)position.z] != null)
            {
                var def = new FreeVoxelDefinition((int)position.x, (int)position.y, (int)position.z,
                    SelectedColor);
                VoxelsControllersMatrix[(int)position.x][(int)position.y][
                    (int)position.z].Definition = def;
            }
        }

        protected override VoxelController CreateVoxel(VoxelDefinition definition, bool isVisible, bool animate = false, bool canBeRemoved = true)
        {
            Vector3 pos = definition.Position;
            // Any color in the incoming definition is discarded: the new voxel always takes
            // SelectedColor, and animation is always turned off.
            definition = new FreeVoxelDefinition((int)pos.x, (int)pos.y, (int)pos.z, SelectedColor);

            VoxelController voxelController = base.CreateVoxel(definition, isVisible, false, canBeRemoved);
            voxelController.DisableChildrenRenderers();

            return voxelController;
        }

        protected override void SetupOuterVoxel(VoxelController controller, GameObject voxelGO, Vector3 position)
        {
            // Outer and inner voxels both keep unit scale, whatever the position.
            voxelGO.transform.localScale = Vector3.one;
        }

        protected override void SetupInnerVoxel(VoxelController controller, GameObject voxelGO, Vector3 position)
        {
            voxelGO.transform.localScale = Vector3.one;
        }

        private VoxelController CreateCopyNewVoxel(VoxelDefinition definition, Vector3 newPosition, bool isVisible, bool animate = false, bool canBeRemoved = true)
        {
            // Unlike CreateVoxel, this keeps the definition's own color and changes the passed
            // definition's Position in place.
            definition.Position = newPosition;
            VoxelController voxelController = base.CreateVoxel(definition, isVisible, false, canBeRemoved);
            voxelController.DisableChildrenRenderers();

            return voxelController;
        }

        protected override bool AnimateOnPlace()
        {
            return false;
        }

        protected override void OnRemoveVoxel(IVoxelController controller)
        {
            // Hides with animation and drops the voxel from the visible list; the controller
            // itself stays in the matrix for later reuse.
            HideAndRemoveVoxel((VoxelController) controller, true);
            FreeModeData.IncrementErasedVoxels();
        }

        private void HideAndRemoveVoxel(VoxelController controller, bool animate)
        {
            controller.SetVisibility(false, animate, "PlaceVoxel");
            _currentVisibleVoxels.Remove(controller);
        }

        private void HideAndRemoveAllVoxels()
        {
            // Iterates a copy, because each HideAndRemoveVoxel removes from the live list.
            _currentVisibleVoxels.ToList().ForEach(voxel => HideAndRemoveVoxel(voxel, false));
        }

        public void ReplaceAllVoxelsColor(string prev, string current)
        {
            // A snapshot is saved even when no voxel matches.
            _undoRedoManager.SaveState(_currentVisibleVoxels);

            foreach (var voxel in _currentVisibleVoxels)
            {
                // The current color is compared after removing '#', so prev must be passed without
                // it. For example, "FF0000" matches a voxel whose color is "#FF0000".
                if (voxel != null && voxel.CurrentColor.Replace("#", string.Empty) == prev)
                {
                    var pos = voxel.GetPosition();
                    if (VoxelsControllersMatrix[(int)pos.x][(int)pos.y][(int)pos.z] != null)
                    {
                        VoxelsControllersMatrix[(int)pos.x][(int)pos.y][(int)pos.z].Definition =
                           new FreeVoxelDefinition((int)pos.x, (int)pos.y, (int)pos.z, current);
                    }

                    voxel.SetSelectedColor(current);
                }
            }
        }

        public void RemoveInnerVoxels()
        {
            _undoRedoManager.SaveState(_currentVisibleVoxels);

            // Matches are collected first and removed afterwards, since removing during the
            // foreach would change the list being iterated.
            List<VoxelController> toRemove = new List<VoxelController>();

            foreach (VoxelController vc in _currentVisibleVoxels)
            {
                if (vc.IsInnerVoxel())
                {
                    toRemove.Add(vc);
                }
            }
            foreach (VoxelController controller in toRemove)
            {
                HideAndRemoveVoxel(controller, false);
            }
        }

        public GeneratedBlueprint ValidateModel(List<IFreeModeRule> rules)
        {
            // The 'as' cast leaves a null entry for any rule that is not a BaseFreeModeRule.
            var simpleRules = rules.Select(rule => rule as BaseFreeModeRule).ToList();
            var currentVisibleVoxelsIVoxelController = _currentVisibleVoxels.Select(vc => vc as IVoxelController).ToList();

            return _blueprintDefGenerator.GenerateBlueprintDefinition(simpleRules , currentVisibleVoxelsIVoxelController);
        }

        public void RotateModel()
        {
            // An empty model is ignored without saving an undo snapshot; the same holds for the
            // other transforms.
            if (_currentVisibleVoxels.Count == 0)
            {
                return;
            }

            _undoRedoManager.SaveState(_currentVisibleVoxels);
            // Rotated voxels are not hidden first; each entry's definition and new position go
            // through CreateOrReuseVoxel.
            Dictionary<VoxelDefinition, Vector3> rotatedPositions = _modelRotationCalculator.CalculateRotationY();
            foreach (var newvoxel in rotatedPositions)
            {
                CreateOrReuseVoxel(newvoxel.Key, newvoxel.Value);
            }
        }

        public void RotateModel(Vector3 dir, float angle)
        {
            if (_currentVisibleVoxels.Count == 0)
            {
                return;
            }

            _undoRedoManager.SaveState(_currentVisibleVoxels);
            var rotatedPositions = _modelRotationCalculator.CalculateRotation(dir, angle);
            foreach (var newvoxel in rotatedPositions)
            {
                CreateOrReuseVoxel(newvoxel.Key, newvoxel.Value);
            }
        }

        public void MoveModel(Vector3 dir)
        {
            if (_currentVisibleVoxels.Count == 0)
            {
                return;
            }

            _undoRedoManager.SaveState(_currentVisibleVoxels);
            // Definitions are captured before hiding, and only from voxels still visible, so the
            // movement calculator works from the pre-move layout.
            var currentVoxelsDef = _currentVisibleVoxels.Where(voxel => voxel.IsVisible).Select(voxel => voxel.Definition).ToList();
            HideAndRemoveAllVoxels();
            var movedPositions = _modelMovementCalculator.CalculateMovement(currentVoxelsDef, dir);
            foreach (var newvoxel in movedPositions)
            {
                CreateOrReuseVoxel(newvoxel, newvoxel.Position);
            }
        }

        public void ModelFlip(Vector3 dir)
        {
            if (_currentVisibleVoxels.Count == 0)
            {
                return;
            }

            _undoRedoManager.SaveState(_currentVisibleVoxels);
            // Same capture, hide and rebuild sequence as MoveModel, but using the flip calculator.
            var currentVoxelsDef = _currentVisibleVoxels.Where(voxel => voxel.IsVisible).Select(voxel => voxel.Definition).ToList();
            HideAndRemoveAllVoxels();
            List<VoxelDefinition> movedPositions = _modelFlipCalculator.CalculateFlip(currentVoxelsDef, dir);
            foreach (var newvoxel in movedPositions)
            {
                CreateOrReuseVoxel(newvoxel, newvoxel.Position);
            }
        }

        private bool IsPositionOutsideLimits(Vector3 position)
        {
            // Compares each axis only with its MAX constant.
            return position.x > MAX_X || position.y > MAX_Y || position.z > MAX_Z;
        }

        private void CreateOrReuseVoxel(VoxelDefinition newVoxelDefinition, Vector3 newPosition)
        {
            if (IsPositionOutsideLimits(newPosition))
            {
                return;
            }

            VoxelController newVoxel;
            // The cell is looked up by the definition's position rather than newPosition. A stored
            // controller is reused with the new definition and color, and its neighbours are
            // refreshed.
            if (VoxelsControllersMatrix[(int)newVoxelDefinition.Position.x][(int)newVoxelDefinition.Position.y][
                (int)newVoxelDefinition.Position.z] != null)
            {
                newVoxel = VoxelsControllersMatrix[(int)newVoxelDefinition.Position.x][
                    (int)newVoxelDefinition.Position.y][(int)newVoxelDefinition.Position.z];
                newVoxel.Definition = newVoxelDefinition;
                newVoxel.SetSelectedColor(newVoxelDefinition.Color);
                base.UpdateNeighbourNodes(newVoxel);
            }
            else
            {
                // With no stored controller, a visible one is created from this definition and
                // keeps its color.
                newVoxel = CreateCopyNewVoxel(newVoxelDefinition, newPosition, true);
            }

            // The Contains check stops a reused controller from being listed twice.
            if (!_currentVisibleVoxels.Contains(newVoxel))
            {
                _currentVisibleVoxels.Add(newVoxel);
            }
            newVoxel.SetVisibility(true, false, "PlaceVoxel");
        }

        public override void OnBombPressed()
        {
            base.OnBombPressed();
            // Counts each bomb press on top of the base behavior.
            FreeModeData.IncrementBombCount();
        }

        protected override void ResetAll()
        {
            // A second reset during an explosion is ignored; IsExploding is cleared only at the
            // end of FinalizeExplosionMode.
            if (IsExploding)
            {
                return;
            }

            IsExploding = true;

            foreach (FloorVoxelController controller in FloorVoxelsControllers)
            {
                // Floor nodes are updated before the voxels receive the explosion.
                controller.UpdateNode(true);
            }
            ApplyBombExplosionToVoxels(false);
            // The two coroutines run side by side, and the finalize step waits for the flag set by
            // the first.
            StartCoroutine(MakeColorsInvisible());
            StartCoroutine(FinalizeExplosionMode());
        }

        private void ApplyBombExplosionToVoxels(bool forceExplosion)
        {
            // Input stays disabled until FinalizeExplosionMode enables it again.
            TaskConfiguredManager.Instance.Execute("SetInputEnabled", new TaskParams<bool>(false));

            foreach (VoxelController controller in _currentVisibleVoxels)
            {
                // Voxels marked as not removable are skipped unless the explosion is forced; both
                // callers pass false.
                if (controller.CanBeRemoved || forceExplosion)
                {
                    controller.ReceiveBombExplotion(true, false);
                }
            }
        }

        IEnumerator MakeColorsInvisible()
        {
            alreadyInvisible = false;
            // Sets the flag after 0.75 seconds; FinalizeExplosionMode reads it.
            yield return new WaitForSeconds(0.75f);
            alreadyInvisible = true;
        }

        IEnumerator FinalizeExplosionMode()
        {
            // Wait until the visible voxels remnant affected have been despawned
            yield return new WaitForSeconds(ExplosionTimer);
            // If ExplosionTimer is shorter than 0.75 seconds, this loop waits frame by frame until
            // the flag is set.
            while (!alreadyInvisible)
            {
                yield return null;
            }

            IsExploding = false;
            foreach (VoxelController controller in _currentVisibleVoxels)
            {
                controller.SetVisibility(false, false, "PlaceVoxel");
            }
            // The list is cleared in place, so the calculators that hold it also see an empty
            // model.
            _currentVisibleVoxels.Clear();

            TaskConfiguredManager.Instance.Execute("SetInputEnabled", new TaskParams<bool>(true));
        }

        public bool IsBombAllowed
        {
            // A bomb is allowed only when no explosion is running and at least one voxel is
            // visible.
            get { return !IsExploding && _currentVisibleVoxels.Count > 0; }
        }

        public void Undo()
        {
            var def = _undoRedoManager.Undo();
            // A null result leaves the model unchanged; otherwise the current voxels are hidden
            // and the snapshot's definitions are rebuilt.
            if (def != null)
            {
                HideAndRemoveAllVoxels();
                foreach (var def1 in def)
                {
                    CreateOrReuseVoxel(def1, def1.Position);
                }
            }
        }

        public List<VoxelDefinition> CurrentVisibleVoxelDefinitions
        {
            // Returns a new list on each call, holding the controllers' current Definition
            // objects.
            get { return _currentVisibleVoxels.Select(vc => vc.Definition).ToList(); }
        }

        public void ClearUndos()
        {
            _undoRedoManager.ClearAll();
        }

        public void CancelAndExitGame()
        {
            if (IsExploding)
            {
                return;
            }

            // Runs the same explosion as ResetAll but starts neither coroutine, so the visible
            // list is not cleared and input is not re-enabled here.
            IsExploding = true;

            foreach (FloorVoxelController controller in FloorVoxelsControllers)
            {
                controller.UpdateNode(true);
            }
            ApplyBombExplosionToVoxels(false);
        }

        public void CreateVoxel(int x, int y, int z)
        {
            // Ignored while an explosion runs, so no voxel can be added in the middle of a reset.
            if (IsExploding)
            {
                return;
            }

            // Reuses the black definition placed in this cell by InitVoxelsMatrix, unless
            // something has replaced it since.
            CreateOrReuseVoxel(VoxelsDefinitionMatrix[x][y][z], new Vector3(x, y, z));
        }
    }
}
