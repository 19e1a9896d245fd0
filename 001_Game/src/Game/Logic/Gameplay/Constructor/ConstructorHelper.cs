/*
 * Provides debug cheats for a voxel constructor: it hooks the constructor's start, update and
 * finish events, adds a group of cheat buttons when a run starts and removes the group when it
 * finishes. In debug builds, number keys and buttons fill the blueprint's hidden voxels one at a
 * time, one layer along an axis at a time, or all at once. The fill methods walk the constructor's
 * controller matrix in y, then x, then z order and reveal hidden cells. The lastX, lastY and lastZ
 * counters are shared between the plane cheats and are reset on every start.
 */
using Game;
using Game.GameData;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class ConstructorHelper : CheatHelper
    {
        private const string CHEAT_GROUP = "Constructor";
        /// <summary>
        /// Seconds since key 1 last added a voxel; it only grows in debug builds and caps held-key
        /// voxel adds to about one every 0.2 seconds.
        /// </summary>
        private float elapsedTime;
        private GameVoxelConstructor constructor;
        private MatrixHelper matrixHelper;
        /// <summary>
        /// Set when the cheat group is built and cleared when it is removed, so CustomStart builds
        /// the buttons only once per run.
        /// </summary>
        private bool buttonsCreated;

        /// <summary>
        /// Subscribes to the constructor's lifecycle events right away. The grade buttons are added
        /// here, before any start event.
        /// </summary>
        public ConstructorHelper(GameVoxelConstructor constructor, ChallengeDefinition challengeDefinition)
        {
            ChallengeDefinition = challengeDefinition;
            this.constructor = constructor;
            constructor.OnStart += OnStart;
            constructor.OnUpdate += OnUpdate;
            constructor.OnFinish += OnFinish;
            matrixHelper = new MatrixHelper();
            // Requires ChallengeDefinition to be set first, since AddStageButtons reads it.
            AddStageButtons();
        }

        ChallengeDefinition ChallengeDefinition { get; set; }

        /// <summary>
        /// Every button this helper adds uses this group name, so one RemoveGroup call takes them
        /// all away.
        /// </summary>
        protected override string Group { get { return CHEAT_GROUP; } }

        /// <summary>
        /// Forwards the finish event to CustomFinish, which removes the cheat groups.
        /// </summary>
        private void OnFinish()
        {
            constructor.OnStart += OnStart;
            constructor.OnUpdate += OnUpdate;
            constructor.OnFinish += OnFinish;
            CustomFinish();
        }

        private void OnUpdate()
        {
            CustomUpdate();
        }

        private void OnStart()
        {
            CustomStart();
        }

        /// <summary>
        /// Only stage challenges get these buttons. Each label shows one grade threshold, and
        /// pressing it runs an empty delegate.
        /// </summary>
        private void AddStageButtons()
        {
            var stageChallengeDef = ChallengeDefinition as StageChallengeDefinition;
            if (stageChallengeDef != null)
            {
                var grades = stageChallengeDef.Stage.Grades;
                AddButton("1st-" + grades.FirstGrade, delegate () { }, CHEAT_GROUP);
                AddButton("2nd-" + grades.SecondGrade, delegate () { }, CHEAT_GROUP);
                AddButton("3rd-" + grades.ThirdGrade, delegate () { }, CHEAT_GROUP);
            }
        }

        /// <summary>
        /// Marks the buttons as created before adding them, then sets the tutorial button's label
        /// to match the current AutoTutorial flag.
        /// </summary>
        protected override void AddCheatButtons()
        {
            buttonsCreated = true;

            AddButton("CloseUI", OnCloseUI, CHEAT_GROUP);
            AddButton("Tutorial", OnAutoTutorial, CHEAT_GROUP);
            AddButton("1 Voxel", OnAddNextVoxel, CHEAT_GROUP);
            AddButton("1 Level X", AddPlaneX, CHEAT_GROUP);
            AddButton("1 Level Y", AddPlaneY, CHEAT_GROUP);
            AddButton("1 Level Z", AddPlaneZ, CHEAT_GROUP);
            AddButton("CompleteModel", CompleteModel, CHEAT_GROUP);

            SetAutoTutorialText();
        }

        /// <summary>
        /// Also removes the "Camera" group, which this helper never adds itself.
        /// </summary>
        protected override void RemoveCheatButtons()
        {
            buttonsCreated = false;
            CheatUI.Instance.RemoveGroup(CHEAT_GROUP);
            CheatUI.Instance.RemoveGroup("Camera");
        }

        /// <summary>
        /// Upper bounds used by the next plane cheat on each axis. A value of 1 limits the first
        /// press to index 0.
        /// </summary>
        private int lastX = 1;
        private int lastY = 1;
        private int lastZ = 1;

        /// <summary>
        /// Resets the plane counters so that each run begins filling from the first layer again.
        /// </summary>
        public void CustomStart()
        {
            lastX = 1;
            lastY = 1;
            lastZ = 1;
            if (!buttonsCreated)
            {
                AddCheatButtons();
            }
        }

        public void CustomFinish()
        {
            RemoveCheatButtons();
        }

        /// <summary>
        /// Key 1 can be held and repeats on the elapsed-time gate. Keys 2, 3, 4 and 0 fire once per
        /// release because they use GetKeyUp.
        /// </summary>
        public void CustomUpdate()
        {
            //Check the environment (Debug)
            if (Debug.isDebugBuild)
            {
                //Add next voxel
                elapsedTime += Time.deltaTime;
                // The timer only resets when a voxel is actually requested, so the first press
                // after a pause fires immediately.
                if (Input.GetKey(KeyCode.Alpha1) && elapsedTime > 0.2)
                {
                    elapsedTime = 0;
                    AddNextVoxel();
                }

                if (Input.GetKeyUp(KeyCode.Alpha2))
                {
                    AddPlaneX();
                }

                if (Input.GetKeyUp(KeyCode.Alpha3))
                {
                    AddPlaneY();
                }

                if (Input.GetKeyUp(KeyCode.Alpha4))
                {
                    AddPlaneZ();
                }

                if (Input.GetKeyUp(KeyCode.Alpha0))
                {
                    CompleteModel();
                }
            }
        }

        private void OnCloseUI()
        {
            CheatUI.Instance.Enabled = false;
        }

        private void SetAutoTutorialText()
        {
            // Keeps the button label in step with the flag after every toggle.
            if (cheatTool.AutoTutorial == true)
            {
                cheatTool.SetText("Tutorial", "AutoTutorial On");
            }
            else
            {
                cheatTool.SetText("Tutorial", "AutoTutorial Off");
            }
        }

        private void OnAutoTutorial()
        {
            cheatTool.AutoTutorial = !cheatTool.AutoTutorial;
            SetAutoTutorialText();
        }

        private void OnAddNextVoxel()
        {
            AddNextVoxel();
        }

        /// <summary>
        /// Reveals at most one voxel per call and returns whether it found one. The limits clamp
        /// the scan to the blueprint size, so the int.MaxValue defaults mean the whole blueprint.
        /// </summary>
        private bool AddNextVoxel(int maxX = int.MaxValue, int maxY = int.MaxValue, int maxZ = int.MaxValue)
        {
            int xlimit = Mathf.Min(maxX, constructor.BluePrintDefinition.Width);
            int ylimit = Mathf.Min(maxY, constructor.BluePrintDefinition.Height);
            int zlimit = Mathf.Min(maxZ, constructor.BluePrintDefinition.Depth);

            // The bottom layer is scanned first, so voxels appear from the ground up.
            for (int y = 0; y < ylimit; y++)
            {
                for (int x = 0; x < xlimit; x++)
                {
                    for (int z = 0; z < zlimit; z++)
                    {
                        Vector3 pos = new Vector3(x, y, z);
                        VoxelController controller = matrixHelper.GetElement(constructor.ControllersMatrix, pos);
                        // Null cells are skipped. Only hidden controllers are candidates, so cells
                        // that are already visible are never created twice.
                        if (controller != null && !controller.IsVisible)
                        {
                            constructor.CreateVoxel(pos);
                            // Stops at the first hit, which makes one call equal one voxel.
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public void AddTime()
        {
            if (constructor.LosePopup != null)
            {
                constructor.LosePopup.ForceAddTimeWithGems();
            }
        }

        /// <summary>
        /// Removes tutorial prompts and fake incorrect voxels first, so the strict fill only
        /// reveals blueprint voxels. The coroutine runs on the constructor because this helper is
        /// not a MonoBehaviour.
        /// </summary>
        public void CompleteModel()
        {
            constructor.RemoveTutorials();
            constructor.RemoveFakeIncorrectVoxels();
            constructor.StartCoroutine(AddNextVoxelStrict(0.05f, int.MaxValue, int.MaxValue, int.MaxValue));
        }

        private void NextPlatform()
        {
            constructor.ShowNextPlatform();
        }

        private void AllPlatforms()
        {
            constructor.ShowAllPlatforms();
        }

        /// <summary>
        /// Each press fills one more Y layer. The first press uses lastY = 1, so height = min(1,
        /// Height) covers layer 0; the second press covers layers 0 and 1, skipping cells that are
        /// already visible.
        /// </summary>
        private void AddPlaneY()
        {
            constructor.StartCoroutine(AddNextVoxelStrict(0.05f, int.MaxValue, lastY, int.MaxValue));
            lastY++;
        }

        private void AddPlaneX()
        {
            constructor.StartCoroutine(AddNextVoxelStrict(0.05f, lastX, int.MaxValue, int.MaxValue));
            lastX++;
        }

        private void AddPlaneZ()
        {
            constructor.StartCoroutine(AddNextVoxelStrict(0.05f, int.MaxValue, int.MaxValue, lastZ));
            lastZ++;
        }

        /// <summary>
        /// Coroutine that reveals hidden voxels in the clamped box, pausing `delay` seconds after
        /// each one. A voxel is placed only if it sits at y = 0 or touches a visible neighbour, so
        /// the model grows connected.
        /// </summary>
        private System.Collections.IEnumerator AddNextVoxelStrict(float delay, int maxX = int.MaxValue, int maxY = int.MaxValue, int maxZ = int.MaxValue)
        {
            int createdVoxels = 0;
            int width = Mathf.Min(maxX, constructor.BluePrintDefinition.Width);
            int height = Mathf.Min(maxY, constructor.BluePrintDefinition.Height);
            int depth = Mathf.Min(maxZ, constructor.BluePrintDefinition.Depth);
            // Repeats full passes until a pass creates nothing. A voxel whose neighbours appear
            // later in scan order gets picked up on the next pass.
            do
            {
                createdVoxels = 0;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        for (int z = 0; z < depth; z++)
                        {
                            Vector3 position = new Vector3(x, y, z);
                            VoxelController controller = matrixHelper.GetElement(constructor.ControllersMatrix, position);
                            if (controller != null && !controller.IsVisible)
                            {
                                // Example: a voxel at y = 2 with no visible neighbour is skipped
                                // until the voxel below it appears in this pass or a later one.
                                if (controller.GetPosition().y == 0 || controller.HasVisibleNeighbor())
                                {
                                    constructor.CreateVoxel(position);
                                    createdVoxels++;
                                    // The wait comes after each creation, so at a 0.05 delay, 20
                                    // voxels take about one second.
                                    yield return new WaitForSeconds(delay);
                                }
                            }
                        }
                    }
                }
            }
            while (createdVoxels > 0);
        }
    }
}
