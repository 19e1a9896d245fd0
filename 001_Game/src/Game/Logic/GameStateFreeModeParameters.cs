/*
 * Carries everything the free-mode state needs. FromState is where it returns, Rules drive
 * validation and the palette, and the editable id and display name choose between a new model and
 * editing an existing one. ModelLoader runs after the intro, and OpenedFrom goes into the start
 * event.
 */
using System.Collections.Generic;
using Game.Logic.FreeMode;
using Game.Logic.FreeMode.FreeModeRules;

namespace Game.Logic
{
    public class GameStateFreeModeParameters : IGameStateParameter
    {
        public GameStateFreeModeParameters(GameState fromState,
            List<IFreeModeRule> rules, string editableBlueprintId, string editableBlueprintDisplayName, string openedFrom, IFreeModeModelLoader modelLoader)
        {
            Rules = rules;
            EditableBlueprintId = editableBlueprintId;
            EditableBlueprintDisplayName = editableBlueprintDisplayName;
            OpenedFrom = openedFrom;
            FromState = fromState;
            ModelLoader = modelLoader;
        }

        public GameState FromState { get; private set; }
        /// <summary>
        /// Unlike the other properties, this setter is protected, so a subclass can replace the
        /// rule list.
        /// </summary>
        public List<IFreeModeRule> Rules { get; protected set; }
        public string OpenedFrom { get; private set; }
        public string EditableBlueprintId { get; private set; }
        public string EditableBlueprintDisplayName { get; private set; }
        public IFreeModeModelLoader ModelLoader { get; private set; }
    }
}
