/*
 * Keeps a stack of up to ten snapshots of voxel definitions taken from lists of controllers.
 * Saving an eleventh snapshot drops the oldest. Undo pops the newest snapshot, or returns null
 * when none are left.
 */
using Game.Logic.Gameplay.Constructor;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game.GameData;

namespace Game.Logic.FreeMode {
    public class UndoRedoManager {
        const int MaxUndos = 10;
        private List<List<VoxelDefinition>> _savedStates;

        public UndoRedoManager() {
            _savedStates = new List<List<VoxelDefinition>>();
        }

        public void SaveState(List<VoxelController> state) {
            // Stores the Definition each controller exposes, in list order.
            _savedStates.Add(state.Select(vc => vc.Definition).ToList());

            if (_savedStates.Count > MaxUndos){
                _savedStates.RemoveAt(0);
            } 
        }

        
        public List<VoxelDefinition> Undo() {
            if (this.AnyActionToUndo){
                List<VoxelDefinition> returnState = _savedStates[_savedStates.Count - 1];
                _savedStates.RemoveAt(_savedStates.Count - 1);
                return returnState;
            }

            return null;
        }


        public void ClearAll() {
            _savedStates.Clear();
        }

        public bool AnyActionToUndo{ get 
            { return _savedStates.Count > 0; }
        }

        public int AvailableUndoes {
            get { return this._savedStates.Count; }
        }
    }
}
