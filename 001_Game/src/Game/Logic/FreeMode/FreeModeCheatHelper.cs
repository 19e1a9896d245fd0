/*
 * Adds a free mode debug cheat group with buttons that close the cheat panel or fill empty cells
 * of the constructor's grid with voxels. Filling scans a fixed, bounded grid in order and asks the
 * constructor to create a voxel at each cell with no visible voxel. It stops once the requested
 * number has been made.
 */
using System;
using Game.Data;
using Game.GameData;
using Game.Logic.FreeMode;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.Utils;
using SimpleJSON;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Logic.FreeMode
{
    public class FreeModeCheatHelper : CheatHelper
    {
        private const string CHEAT_GROUP = "FreeMode";
        /// <summary>
        /// Scan bounds for AddVoxels: 15 layers by 11 by 11, so at most 1815 cells are visited.
        /// </summary>
        private const int MAX_HEIGHT = 15;
        private const int MAX_WIDTH = 11;
        private const int MAX_DEPTH = 11;
        private readonly FreeVoxelConstructor _constructor;
        private readonly MatrixHelper _matrixHelper;

        public FreeModeCheatHelper(FreeVoxelConstructor constructor)
        {
            _constructor = constructor;
            _matrixHelper = new MatrixHelper();
        }

        protected override string Group
        {
            get { return CHEAT_GROUP; }
        }

        protected override void AddCheatButtons()
        {
            AddButton("CloseUI", OnCloseUI, CHEAT_GROUP);
            AddButton("Add 1 voxel", OnAddOneVoxel, CHEAT_GROUP);
            AddButton("Add 12 voxel", OnAddTenVoxels, CHEAT_GROUP);
        }


        private void OnCloseUI()
        {
            cheatUI.Enabled = false;
        }

        private void OnAddOneVoxel()
        {
            AddVoxels(1);
        }

        private void OnAddTenVoxels()
        {
            // Asks AddVoxels for 12 new voxels.
            AddVoxels(12);
        }

        /// <summary>
        /// Cells are visited layer first, then x, then z. A cell counts as free when it has no
        /// controller or its voxel is hidden. For a count of 12, the first 12 free cells get voxels
        /// and the method returns. If fewer cells are free, it fills all of them and ends when the
        /// loops finish.
        /// </summary>
        private void AddVoxels(int count)
        {
            int counter = 0;
            for (int y = 0; y < MAX_HEIGHT; y++)
            {
                for (int x = 0; x < MAX_WIDTH; x++)
                {
                    for (int z = 0; z < MAX_DEPTH; z++)
                    {
                        VoxelController voxelController =
                            _matrixHelper.GetElement<VoxelController>(
                                _constructor.ControllersMatrix, new Vector3(y, x, z));
                        if (voxelController == null || !voxelController.IsVisible)
                        {
                            counter++;
                            _constructor.CreateVoxel(y, x, z);
                        }
                        // Checked after every cell, so the method returns right after the creation
                        // that reaches the requested count.
                        if (count == counter) return;
                    }
                }
            }
        }
    }
}
