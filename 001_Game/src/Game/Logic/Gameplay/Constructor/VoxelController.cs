/*
 * Drives one voxel cube in the constructor. It holds the voxel's definition and shows either a
 * correct cube or a pooled error cube, depending on whether the selected color matches the
 * definition's color. It also creates one node per neighbor side, and a tap on a node asks the
 * owner to build on that side. Setup must run before SetNeighbors and before any visibility or tap
 * call, because it creates the node list that CreateShperes fills and stores the callbacks those
 * paths invoke. The owner reports neighbor state through UpdateNodes, which toggles nodes and
 * hides surrounded cubes; animated hides finish in OnAnimEndCompleted, and a bomb hit adds a
 * temporary Rigidbody that ResetAfterExplotion undoes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Sound;
using Game.GameData;
using Game.Utils;
using UnityEngine;
using Garvotor.Tasks;
using Garvotor.Tweening;
using Garvotor.Utils.Assets;
using Game.Facades;

namespace Game.Logic.Gameplay.Constructor
{
    public class VoxelController : ClickeableGameObject, IVoxelController
    {
        public const string OUTER_VOXEL_COLOR = "00FF00";
        public const string OPTIONAL_VOXEL_COLOR = "0000FF";

        private GameObject levelContainer;
        public BoxCollider voxelCollider;
        public MeshRenderer cubeOK;
        public GameObject sphereContainer;
        public GameObject container;
        private GameObject platformGO;
        protected VoxelDefinition definition;
        private Vector3 VoxelPosition;
        /// <summary>
        /// Created empty in Setup and filled by CreateShperes with one node per non-null neighbor
        /// definition; every node loop in this class relies on Setup having run.
        /// </summary>
        private List<VoxelNodeController> voxelNodes;
        /// <summary>
        /// Set only through SetOuterVoxel; an outer voxel never counts as surrounded, so it stays
        /// shown and clickable.
        /// </summary>
        private bool _isOuterVoxel;
        /// <summary>
        /// Setup stores the same delegate in onCreate and onTap: node taps pass their own side,
        /// while a tap on the cube itself passes Voxel.Side.None.
        /// </summary>
        private Action<IVoxelController, Voxel.Side> onCreate;
        private Action<IVoxelController> onUpdateVisibility;
        private Action<IVoxelController> onRemove;
        private Action<IVoxelController, Voxel.Side> onTap;
        private GameObject nodePrefab;
        private AudioClip[] placeRightVoxelSFX;
        private AudioClip placeExploitVoxel;
        /// <summary>
        /// True from a hide request until the next show; IsVisible, WaitAndRemove and
        /// OnAnimEndCompleted read it so that a voxel being removed is not treated as present.
        /// </summary>
        private bool isDeleted;
        /// <summary>
        /// Taken from the resource pool on first read of cubeError and handed back to the pool in
        /// SetIsRightColor.
        /// </summary>
        private MeshRenderer _cubeError;
        private MeshRenderer _glitchStorm;
        private string platformId;
        private bool isBoundaryVoxel;

        protected bool canBeRemoved = true;
        /// <summary>
        /// Result of the last color comparison in SetSelectedColor, or true after SetupTexture and
        /// after a bomb reset; SetVisibility uses it to choose between cubeOK and the error cube.
        /// </summary>
        private bool isRightColor;

        public Dictionary<Voxel.Side, VoxelDefinition> NeighborsDefinition { get; set; }

        public bool IsVisible
        {
            // Reads false as soon as the voxel is marked deleted, even while its shrink tween
            // still runs and the object is still active.
            get { return isActiveAndEnabled && !isDeleted; }
        }

        public bool IsCorrect
        {
            get { return isRightColor; }
        }

        public VoxelDefinition Definition
        {
            get { return definition; }
            set { definition = value; }
        }

        public string CurrentColor { get; protected set; }

        public void SetOuterVoxel()
        {
            _isOuterVoxel = true;
        }

        public void TintDebugColor(string color)
        {
            TintColor(color);
        }

        public bool IsObligatoryVoxel()
        {
            // Obligatory means an outer voxel whose definition is not optional.
            return _isOuterVoxel && !definition.IsOptional();
        }

        public bool IsOuterVoxel
        {
            get { return _isOuterVoxel; }
        }

        public string GetPlatformId
        {
            get { return platformId; }
        }

        public virtual bool IsActiveAndEnabled { get { return isActiveAndEnabled; } }

        public bool CanBeRemoved
        {
            get { return canBeRemoved; }
            set { canBeRemoved = value; }
        }

        /// <summary>
        /// Reading this property is enough to fetch a pooled error cube, parented at this voxel's
        /// origin, so SetIsRightColor checks the backing field instead to avoid spawning one.
        /// </summary>
        private MeshRenderer cubeError
        {
            get
            {
                if (_cubeError == null)
                {
                    _cubeError = ResourceManager.Instance.GetObjectFromPool("Prefabs/Screens/Gameplay/ErrorVoxel", 0).GetComponent<MeshRenderer>();
                    _cubeError.transform.parent = transform;
                    _cubeError.transform.localPosition = Vector3.zero;
                }
                return _cubeError;
            }
        }

        /// <summary>
        /// Loads and instantiates the glitch prefab on first read and parents it at this voxel's
        /// origin; nothing in this class returns or destroys it.
        /// </summary>
        private MeshRenderer glitchStorm
        {
            get
            {
                if (_glitchStorm == null)
                {
                    _glitchStorm = Instantiate(AssetsManager.LoadPrefab(GlitchPrefabPath)).GetComponent<MeshRenderer>();
                    _glitchStorm.transform.parent = transform;
                    _glitchStorm.transform.localPosition = Vector3.zero;
                }
                return _glitchStorm;
            }
        }

        /// <summary>
        /// Without animation, the GameObject is toggled at once, and hiding resets the color to the
        /// definition's color. With animation, showing plays the placing effects and pops the
        /// correct or error cube into place. Hiding marks the voxel deleted, shrinks the cube to
        /// zero, and leaves deactivation to OnAnimEndCompleted.
        /// </summary>
        public void SetVisibility(bool isVisible, bool animate = false, string placeCorrectTaskName = PLACE_VALID_VOXEL_TASK)
        {
            // Snaps back to the definition position before any visibility change.
            gameObject.transform.localPosition = definition.Position;

            // Cleared first; the animated hide branch sets it again before notifying the owner.
            isDeleted = false;
            voxelCollider.enabled = isVisible;

            if (animate)
            {
                // Nodes follow the requested visibility; on the wrong-color show path
                // AutoRemoveIfGlitchesDisabled may hide them again.
                sphereContainer.SetActive(isVisible);
                if (isVisible)
                {
                    gameObject.SetActive(true);
                    // The owner is notified after activation, so it already sees the voxel as
                    // visible.
                    onUpdateVisibility(this);
                    // The current streak selects the placing sound; PlayPlaceVoxelFX clamps it to
                    // the last clip, so a streak of 7 with 4 clips plays index 3.
                    PlayPlacingFX(isRightColor, AbstractFacade<GameplayFacade>.Instance.GetCurrentStreak(), placeCorrectTaskName);
                    if (isRightColor)
                    {
                        // Starts 20% oversized and tweens down to unit scale.
                        cubeOK.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                        TweenScale.Begin(cubeOK.gameObject, TWEEN_SCALE_DURATION, Vector3.one);
                        sphereContainer.SetActive(true);
                    }
                    else
                    {
                        // Reading cubeError here fetches a pooled error cube if none exists yet.
                        cubeError.transform.localScale = Vector3.one;
                        TweenScale.Begin(cubeError.gameObject, TWEEN_SCALE_DURATION, Vector3.one);
                        // With the disableGlitchVoxels feature on, a wrong-color voxel requests
                        // its own removal after a short wait.
                        AutoRemoveIfGlitchesDisabled();
                    }
                    UpdateSelectedColor(CurrentColor);
                }
                else
                {
                    // Marked deleted before notifying the owner, so IsVisible already reads false
                    // inside the callback.
                    isDeleted = true;
                    onUpdateVisibility(this);

                    // Uses the field rather than the property, so hiding never instantiates a
                    // glitch effect just to shrink it.
                    if (_glitchStorm != null)
                    {
                        TweenScale.Begin(_glitchStorm.gameObject, TWEEN_SCALE_DURATION, Vector3.zero);
                    }

                    if (isRightColor)
                    {
                        // The object stays active until the shrink ends; the finish callback then
                        // deactivates it.
                        TweenScale.Begin(cubeOK.gameObject, TWEEN_SCALE_DURATION, Vector3.zero).SetOnFinished(OnAnimEndCompleted);
                    }
                    else
                    {
                        TweenScale.Begin(cubeError.gameObject, TWEEN_SCALE_DURATION, Vector3.zero).SetOnFinished(OnAnimEndCompleted);
                    }
                    SoundManager.Instance.PlayUISound(Resources.Load<AudioClip>(DESTROY_VOXEL_SOUND), 1.0f);
                }
            }
            else
            {
                // The animated branches can leave cubeOK at scale 1.2 or zero, so it is reset to
                // one here.
                cubeOK.transform.localScale = Vector3.one;
                gameObject.SetActive(isVisible);
                onUpdateVisibility(this);

                if (!isVisible)
                {
                    // Going back to the definition color also marks the voxel correct and returns
                    // any error cube to the pool.
                    SetSelectedColor(definition.Color);
                }
            }
        }

        private const float TWEEN_SCALE_DURATION = 0.25f;
        private const string PLACE_VALID_VOXEL_TASK = "PlaceVoxel";
        private const string DESTROY_VOXEL_SOUND = "AudioClips/Fx/substracting_cube";
        private const string PLACE_VOXEL_FREE_MODE = "PlaceVoxelFreeMode";
        private const string PLACE_VALID_VOXEL_WRONG_TASK = "PlaceVoxelWrong";
        private const string PLACE_VALID_VOXEL_EXPLOIT = "PlaceExploitVoxel";
        /// <summary>
        /// The prefab name fills the placeholder; for example, PlaceVoxelFreeMode gives
        /// Particles/PlaceVoxelFreeMode.
        /// </summary>
        private const string PARTICLE_FREE_MODE_PATH = "Particles/{0}";
        private const string GlitchPrefabPath = "Prefabs/Screens/Gameplay/GlitchStormVoxel";
        /// <summary>
        /// Same 0.25 seconds as the scale tween, so the removal request comes as the error cube's
        /// grow tween ends.
        /// </summary>
        private const float AUTO_REMOVE_WAIT_TIME = 0.25f;

        private void AutoRemoveIfGlitchesDisabled()
        {
            if (AreGlitchesDisabled())
            {
                sphereContainer.SetActive(false);
                StartCoroutine(WaitAndRemove());
            }
        }

        private bool AreGlitchesDisabled()
        {
            return AbstractFacade<FeatureService>.Instance.IsFeatureEnable("disableGlitchVoxels");
        }

        /// <summary>
        /// Skips removal if the voxel was marked deleted during the wait.
        /// </summary>
        IEnumerator WaitAndRemove()
        {
            yield return new WaitForSeconds(AUTO_REMOVE_WAIT_TIME);
            if (!isDeleted)
            {
                onRemove(this);
            }
        }

        /// <summary>
        /// Scales the glitch effect in or out and toggles the collider; the voxel counts as deleted
        /// while hidden. Reading glitchStorm creates the effect on first use, even when the call is
        /// a hide.
        /// </summary>
        public void SetGlitchStormVisibility(bool visible)
        {
            gameObject.transform.localPosition = definition.Position;
            isDeleted = !visible;
            voxelCollider.enabled = visible;

            if (visible)
            {
                glitchStorm.transform.localScale = Vector3.one;
            }

            TweenScale.Begin(glitchStorm.gameObject, TWEEN_SCALE_DURATION, visible ? Vector3.one : Vector3.zero);
        }

        /// <summary>
        /// Same pattern as SetGlitchStormVisibility, but with the pooled error cube instead of the
        /// glitch effect.
        /// </summary>
        public void SetFakeVoxelVisibility(bool visible)
        {
            gameObject.transform.localPosition = definition.Position;
            isDeleted = !visible;
            voxelCollider.enabled = visible;

            if (visible)
            {
                cubeError.transform.localScale = Vector3.one;
            }

            TweenScale.Begin(cubeError.gameObject, TWEEN_SCALE_DURATION, visible ? Vector3.one : Vector3.zero);
        }

        /// <summary>
        /// Differs from SetGlitchStormVisibility only in playing the destroy sound on every call,
        /// for both show and hide.
        /// </summary>
        public void SetGlitchStormVoxelVisibility(bool visible)
        {
            gameObject.transform.localPosition = definition.Position;
            isDeleted = !visible;
            voxelCollider.enabled = visible;

            if (visible)
            {
                glitchStorm.transform.localScale = Vector3.one;
            }
            SoundManager.Instance.PlayUISound(Resources.Load<AudioClip>(DESTROY_VOXEL_SOUND), 1.0f);

            TweenScale.Begin(glitchStorm.gameObject, TWEEN_SCALE_DURATION, visible ? Vector3.one : Vector3.zero);
        }

        /// <summary>
        /// Finish callback of the animated SetVisibility tweens. If the voxel is still deleted, it
        /// deactivates the object and restores the definition color. Otherwise the voxel was shown
        /// again during the shrink, so cubeOK is restored to full scale.
        /// </summary>
        private void OnAnimEndCompleted()
        {
            if (isDeleted)
            {
                // The gameobject may get destroyed during the Animation.
                if (sphereContainer == null || gameObject == null)
                {
                    return;
                }

                // Nodes hidden by the animated hide are reactivated before the object is switched
                // off, so they are in place on the next show.
                sphereContainer.SetActive(true);
                gameObject.SetActive(false);
                SetSelectedColor(definition.Color);
            }
            else
            {
                cubeOK.transform.localScale = Vector3.one;
                sphereContainer.SetActive(true);
            }
        }

        /// <summary>
        /// Wrong placements use the PlaceVoxelWrong task. Rush mode swaps in the exploit particle
        /// prefab and the single exploit clip.
        /// </summary>
        private void PlayPlacingFX(bool isRightColor, int soundIdx, string placeCorrectTaskName)
        {
            var taskName = isRightColor ? placeCorrectTaskName : PLACE_VALID_VOXEL_WRONG_TASK;
            var fxPrefabName = AbstractFacade<GameplayFacade>.Instance.IsInRushMode() ? PLACE_VALID_VOXEL_EXPLOIT : PLACE_VOXEL_FREE_MODE;
            PlayPlaceVoxelFX(fxPrefabName, taskName, soundIdx, AbstractFacade<GameplayFacade>.Instance.IsInRushMode());
        }

        /// <summary>
        /// Relies on the defaults, soundIdx 0 and exploitMode false, so free mode always plays the
        /// first clip and the free-mode particles.
        /// </summary>
        public void PlayFreeModePlacingFx()
        {
            PlayPlaceVoxelFX(PLACE_VOXEL_FREE_MODE, PLACE_VALID_VOXEL_TASK);
        }

        private void PlayPlaceVoxelFX(string fxPrefabName, string taskName, int soundIdx = 0, bool exploitMode = false)
        {
            // The pooled particle object goes to the configured task together with the level
            // container, this transform as the particle position, and the chosen clip.
            var go = ResourceManager.Instance.GetObjectFromPool(string.Format(PARTICLE_FREE_MODE_PATH, fxPrefabName), 5);
            TaskConfiguredManager.Instance.Execute(taskName,
                                                   new
                                                       {
                                                           Container = levelContainer,
                                                           ParticlePosition = transform,
                                                           ParticleFX = go,
                                                           SFX =
                                                               exploitMode
                                                                   ? placeExploitVoxel
                                                                   : placeRightVoxelSFX[Mathf.Min(soundIdx, placeRightVoxelSFX.Length - 1)],
                                                       });
        }

        /// <summary>
        /// Stores the callbacks and audio, places the voxel at the definition position, creates the
        /// empty node list and tints cubeOK with the definition color. That tint step also marks
        /// the voxel correct.
        /// </summary>
        public void Setup(VoxelDefinition vDefinition,
                          Action<IVoxelController, Voxel.Side> onCreate,
                          Action<IVoxelController> onRemove,
                          Action<IVoxelController> onUpdateVisibility,
                          GameObject nodePrefab,
                          AudioClip[] placeRightVoxelSFX,
                          AudioClip placeExploitVoxel,
                          GameObject levelContainer,
                          bool isBoundaryVoxel,
                          string platformId,
                          bool canBeRemoved
            )
        {
            this.platformId = platformId;
            this.isBoundaryVoxel = isBoundaryVoxel;
            this.nodePrefab = nodePrefab;
            this.placeRightVoxelSFX = placeRightVoxelSFX;
            this.placeExploitVoxel = placeExploitVoxel;
            definition = vDefinition;
            this.onCreate = onCreate;
            this.onTap = onCreate;
            this.onRemove = onRemove;
            this.onUpdateVisibility = onUpdateVisibility;
            this.levelContainer = levelContainer;

            VoxelPosition = vDefinition.Position;
            this.transform.localPosition = VoxelPosition;
            transform.localPosition = vDefinition.Position;
            this.canBeRemoved = canBeRemoved;

            voxelNodes = new List<VoxelNodeController>();
            CurrentColor = vDefinition.Color;
            SetupTexture(vDefinition);
        }

        /// <summary>
        /// Stores only the definition, the removal callback and the position. The node list, the
        /// create, tap and visibility callbacks, and the audio stay unset, so node loops, taps and
        /// SetVisibility depend on a prior Setup.
        /// </summary>
        public void SetupFakeIncorrectVoxel(VoxelDefinition definition,
                                            Vector3 position,
                                            Action<IVoxelController> onRemove)
        {
            this.definition = definition;
            this.onRemove = onRemove;
            this.VoxelPosition = position;
            this.transform.localPosition = position;
            this.canBeRemoved = true;
            CurrentColor = definition.Color;
        }

        /// <summary>
        /// Each call appends one node per non-null entry to the existing list without clearing it.
        /// </summary>
        public void SetNeighbors(Dictionary<Voxel.Side, VoxelDefinition> neighbors)
        {
            NeighborsDefinition = neighbors;
            CreateShperes();
        }

        /// <summary>
        /// A same-platform neighbor shows its node only while that neighbor is not visible, so a
        /// shown node marks a free side. A neighbor on another platform always hides its node.
        /// Example: a visible same-platform voxel on the top side hides the top node.
        /// </summary>
        public void UpdateNodes(Dictionary<Voxel.Side, VoxelController> neighbors)
        {
            foreach (Voxel.Side side in neighbors.Keys)
            {
                if (neighbors[side].GetPlatformId == GetPlatformId)
                {
                    UpdateNode(neighbors[side].GetPosition(), !neighbors[side].IsVisible);
                }
                else
                {
                    UpdateNode(neighbors[side].GetPosition(), false);
                }
            }
        }

        /// <summary>
        /// Positions are matched after truncating each axis to int, so 2.0 and 2.9 compare equal,
        /// and every matching node is updated. Afterwards a non-boundary voxel is re-checked for
        /// being surrounded.
        /// </summary>
        public void UpdateNode(Vector3 position, bool visible)
        {
            foreach (VoxelNodeController voxelNode in voxelNodes)
            {
                if ((int) voxelNode.NeighborDefinition.Position.x == (int) position.x &&
                    (int) voxelNode.NeighborDefinition.Position.y == (int) position.y &&
                    (int) voxelNode.NeighborDefinition.Position.z == (int) position.z)
                {
                    voxelNode.SetVisible(visible);
                }
            }

            if (!IsBoundaryVoxel)
            {
                HideIfSurrounded();
            }
            else
            {
                // Boundary voxels are never hidden as surrounded; their collider just follows
                // IsVisible.
                container.SetActive(true);
                voxelCollider.enabled = IsVisible;
            }
        }

        public string PlatformId
        {
            get { return platformId; }
        }

        public bool IsBoundaryVoxel
        {
            get { return isBoundaryVoxel; }
        }

        /// <summary>
        /// A voxel at height 0 is never inner, however many of its sides are covered.
        /// </summary>
        public bool IsInnerVoxel()
        {
            return GetPosition().y > 0 && IsSurrounded();
        }

        private void HideIfSurrounded()
        {
            if (IsSurrounded())
            {
                container.SetActive(false);
                voxelCollider.enabled = false;
            }
            else
            {
                container.SetActive(true);
                voxelCollider.enabled = IsVisible;
            }
        }

        /// <summary>
        /// Surrounded requires a non-outer voxel with at least six nodes, none of them visible.
        /// Fewer nodes, as when a neighbor definition was null, count as open.
        /// </summary>
        private bool IsSurrounded()
        {
            if (IsOuterVoxel)
            {
                return false;
            }
            if (voxelNodes != null && voxelNodes.Count < 6)
            {
                return false;
            }
            foreach (VoxelNodeController voxelNode in voxelNodes)
            {
                if (voxelNode.Visible)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A hidden node means its neighbor is visible on the same platform or lies on another
        /// platform; returns true at the first such node.
        /// </summary>
        public bool HasVisibleNeighbor()
        {
            foreach (VoxelNodeController voxelNode in voxelNodes)
            {
                if (!voxelNode.Visible && voxelNode.NeighborDefinition != null)
                {
                    return true;
                }
            }
            return false;
        }

        private void CreateShperes()
        {
            VoxelNodeController newNode;

            foreach (Voxel.Side side in NeighborsDefinition.Keys)
            {
                newNode = CreateSphere(NeighborsDefinition[side], side);
                if (newNode != null)
                {
                    voxelNodes.Add(newNode);
                }
            }
        }

        /// <summary>
        /// A missing neighbor yields null, so that side gets no node. The node is parented to
        /// sphereContainer keeping its local transform. Its tap goes to OnClickNode and its hold to
        /// this voxel's OnHold.
        /// </summary>
        private VoxelNodeController CreateSphere(VoxelDefinition neighborDefinition, Voxel.Side side)
        {
            if (neighborDefinition == null)
            {
                return null;
            }

            GameObject node = Instantiate(nodePrefab, sphereContainer.transform, false);
            VoxelNodeController voxelNodeController = node.GetComponent<VoxelNodeController>();
            voxelNodeController.Setup(definition.Color, neighborDefinition, OnClickNode, OnHold, side);

            return voxelNodeController;
        }

        /// <summary>
        /// Null is ignored. The color counts as correct if it equals the definition's color either
        /// as given or after ColorUtils.FormatColorString.
        /// </summary>
        public virtual void SetSelectedColor(string color)
        {
            if (color != null)
            {
                CurrentColor = color;
                TextureChanger.Instance.TintTexture(cubeOK, color);
                SetIsRightColor(color == definition.Color || ColorUtils.FormatColorString(color) == definition.Color);
            }
        }

        /// <summary>
        /// Changes only the cube tint and leaves CurrentColor and the correctness flag untouched.
        /// </summary>
        public void TintColor(string color)
        {
            TextureChanger.Instance.TintTexture(cubeOK, color);
        }

        protected virtual void SetupTexture(VoxelDefinition definition)
        {
            TextureChanger.Instance.TintTexture(cubeOK, definition.Color);
            SetIsRightColor(true);
        }

        /// <summary>
        /// Shows cubeOK only when correct, and always returns an existing error cube to the pool. A
        /// wrong-color voxel gets a fresh one later when SetVisibility reads cubeError.
        /// </summary>
        public void SetIsRightColor(bool isOk)
        {
            isRightColor = isOk;
            cubeOK.gameObject.SetActive(isOk);
            if (_cubeError != null)
            {
                ResourceManager.Instance.ReturnObjectToPool(_cubeError.gameObject);
                _cubeError = null;
            }
        }

        public VoxelDefinition GetDefinition()
        {
            return definition;
        }

        public Vector3 GetPosition()
        {
            return transform.localPosition;
        }

        /// <summary>
        /// Reads the definition rather than the transform, so a displaced voxel still reports its
        /// layer.
        /// </summary>
        public bool IsFirstLevelVoxel()
        {
            return definition.Position.y == 0;
        }

        public Vector3 GetWorldPosition()
        {
            return transform.position;
        }

        public int GetSize()
        {
            return 1;
        }

        /// <summary>
        /// Node taps on a hidden or deleted voxel are ignored.
        /// </summary>
        void OnClickNode(Voxel.Side side)
        {
            if (!IsVisible)
            {
                return;
            }

            onCreate(this, side);
        }

        /// <summary>
        /// Does nothing for an inactive voxel. Otherwise a Rigidbody hands the voxel to physics.
        /// With giveImpulse, it also gets a random tilt of up to about 15 degrees per axis and a
        /// random impulse of up to 40 sideways and 10 to 20 upward.
        /// </summary>
        public void ReceiveBombExplotion(bool giveImpulse = true, bool visibleAfterExplotion = false)
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            Rigidbody rigidBody = gameObject.AddComponent<Rigidbody>();
            if (giveImpulse)
            {
                transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(-15, 15), UnityEngine.Random.Range(-15, 15),
                                                           UnityEngine.Random.Range(-15, 15));
                rigidBody.AddForce(UnityEngine.Random.Range(-40, 40), UnityEngine.Random.Range(10, 20), UnityEngine.Random.Range(-40, 40),
                                   ForceMode.Impulse);
            }
            StartCoroutine(ResetAfterExplotion(rigidBody, visibleAfterExplotion));
        }

        private const float BOMB_EXPLOTION_TIME = 2.2f;

        /// <summary>
        /// After 2.2 seconds, removes the Rigidbody and restores rotation and the stored
        /// VoxelPosition. It then marks the voxel correct and applies visibleAfterExplotion without
        /// animation.
        /// </summary>
        IEnumerator ResetAfterExplotion(Rigidbody rigidBody, bool visibleAfterExplotion)
        {
            yield return new WaitForSeconds(BOMB_EXPLOTION_TIME);
            Destroy(rigidBody);
            transform.localRotation = Quaternion.identity;
            transform.localPosition = VoxelPosition;
            SetIsRightColor(true);
            SetVisibility(visibleAfterExplotion, false);
        }

        /// <summary>
        /// Holding the cube or any of its nodes asks the owner to remove the voxel, unless
        /// CanBeRemoved is false.
        /// </summary>
        public override void OnHold()
        {
            if (canBeRemoved)
            {
                onRemove(this);
            }
        }

        /// <summary>
        /// The null check covers voxels set up only through SetupFakeIncorrectVoxel, which leaves
        /// onTap unset.
        /// </summary>
        public override void OnTap()
        {
            if (!IsVisible)
            {
                return;
            }
            if (onTap != null)
            {
                onTap(this, Voxel.Side.None);
            }
        }

        /// <summary>
        /// Deactivates the first Renderer found under each node, inactive ones included, while the
        /// nodes themselves stay active.
        /// </summary>
        public void DisableChildrenRenderers()
        {
            foreach (VoxelNodeController child in voxelNodes)
            {
                child.GetComponentInChildren<Renderer>(true).gameObject.SetActive(false);
            }
        }

        public void TintNodes(string color)
        {
            foreach (VoxelNodeController child in voxelNodes)
            {
                child.GetComponentInChildren<VoxelNodeController>().TintColor(color);
            }
        }

        public void ResetNodesTint()
        {
            foreach (VoxelNodeController child in voxelNodes)
            {
                child.GetComponentInChildren<VoxelNodeController>().ResetTintColor();
            }
        }

        /// <summary>
        /// Each node uses its own random duration and delay, so the nodes appear staggered.
        /// </summary>
        public void ShowNodesView()
        {
            foreach (VoxelNodeController node in voxelNodes)
            {
                node.ShowView();
            }
        }

        public void HideNodesView()
        {
            foreach (VoxelNodeController node in voxelNodes)
            {
                node.HideView();
            }
        }

        /// <summary>
        /// Called after an animated show so every node reacts to the voxel's current color.
        /// </summary>
        public void UpdateSelectedColor(string color)
        {
            voxelNodes.ForEach(node => node.OnColorSelected(color));
        }

        public void HighlightAllNodes()
        {
            voxelNodes.ForEach(node => node.Highlight());
        }
    }
}
