/*
 * Builds free mode rule objects from JSON: the node's "id" picks the rule class, and its
 * "properties" node supplies the limits. Each case also passes fixed localization text ids that
 * the rule uses for its error messages.
 */
using Game.Blueprints;
using Game.Facades;
using Game.GameData;
using Game.Utils;
using SimpleJSON;
using UnityEngine;

namespace Game.Logic.FreeMode.FreeModeRules
{
    public class FreeModeRule
    {
        public const string COLOR_PALETTE_RULE = "COLOR_PALETTE_RULE";
        public const string VOXEL_QUANTITY_RULE = "VOXEL_QUANTITY_RULE";
        public const string MIN_SIZE_RULE = "MIN_SIZE_RULE";
        public const string MIN_COLORS_RULE = "MIN_COLORS_RULE";

        public static IFreeModeRule CreateRule(JSONNode ruleData)
        {
            string type = ruleData["id"].Value;
            JSONNode properties = ruleData["properties"];
            // Ids must match one of the constants above exactly.
            switch (type)
            {
                case COLOR_PALETTE_RULE:
                    return ColorPaletteFreeModeRule.Create(properties);
                case VOXEL_QUANTITY_RULE:
                    return VoxelQuantityFreeModeRule.Create(properties, "TID_popup_freemode_error_max", "TID_popup_freemode_error_min");
                case MIN_SIZE_RULE:
                    return MinSizeFreeModeRule.Create(properties, "TID_popup_freemode_error_dim");
                case MIN_COLORS_RULE:
                    return MinColorsFreeModeRule.Create(properties, "TID_popup_freemode_error_color");
                default:
                    // An unknown id is logged and yields null, so callers receive null rather than
                    // an exception.
                    Debug.LogError("Invalid free mode rule data");
                    return null;
            }
        }
    }
}
