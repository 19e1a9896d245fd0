/*
 * Spawns a tooltip prefab chosen by view style, places it at a target plus an offset, and fills
 * its first text label with localized text. Nothing is returned, so callers get no handle to the
 * tooltip.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils.Assets;
using Game.Utils;
using UnityEngine;

namespace Game.UI
{
    public static class InfoTooltip
    {
        private const string PREFAB_PATH = "Prefabs/Popups/Common/InfoTooltip_{0}";
        private const string TID_FORMAT = "TID_tooltip_{0}";

        public enum Views
        {
            S,
            TOP_LEFT,
            TOP_RIGHT
        }

        public static void Create(Transform parent, Transform target, Views view, string textId, Vector3 offset)
        {
            // The z component of the offset is dropped.
            Create(parent, target, view, textId, (Vector2) offset, null);
        }

        public static void Create(Transform parent, Transform target, Views view, string textId, Vector2 offset,
            Dictionary<string, object> textParameters)
        {
            // E.g. view TOP_LEFT loads Prefabs/Popups/Common/InfoTooltip_TOP_LEFT.
            var prefab = AssetsManager.LoadPrefab(string.Format(PREFAB_PATH, view));
            if (prefab == null)
            {
                Debug.LogWarningFormat("Missing tooltip view {0}", view);
                return;
            }
            var tooltip = Object.Instantiate(prefab, parent, false);
            // Uses the world position of target, or of parent when target is null, plus the
            // offset.
            tooltip.transform.position = (target != null ? target : parent).position + (Vector3) offset;

            string tid = string.Format(TID_FORMAT, textId);
            // Only the values are passed, in the dictionary's enumeration order, and null values
            // become empty strings.
            string[] parameters = textParameters == null
                ? new string[0]
                : textParameters.Select(pair => pair.Value == null ? string.Empty : pair.Value.ToString()).ToArray();
            var label = tooltip.GetComponentInChildren<TMPro.TMP_Text>();
            if (label != null)
            {
                label.text = GameInstances.LocalizationManager.getText(tid, parameters);
            }
        }
    }
}
