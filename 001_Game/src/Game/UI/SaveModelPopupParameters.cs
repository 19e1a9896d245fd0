/*
 * Input for SaveModelPopup: the blueprint to preview, the save and edit callbacks with their
 * shared flag, and whether to take the edit path, which shows EditingModelName.
 */
using Garvotor.Game.UI;
using Garvotor.UI;
using System;
using Game.GameData;
using Newtonsoft.Json;
using UnityEngine;

namespace Game.UI
{
    public class SaveModelPopupParameters: UIPopupParameters
    {
        public BlueprintDefinition BpDef;
        public Action<string, bool> OnSaveModel;
        public Action<bool> OnEditModel;
        public bool isEditing;
        public string EditingModelName;
    }
}
