/*
 * Turns one JSON rule entry into a game rule, choosing the rule type by its "id" string and
 * passing the "properties" node to that type's factory.
 */
using Game.Logic.Gameplay.GameRules;
using SimpleJSON;
using UnityEngine;

namespace Game.GameData
{
    public class GameRule
    {
        /// <summary>
        /// Ids expected in the "id" field of rule data. The switch compares them exactly and
        /// case-sensitively.
        /// </summary>
        public const string TIME_TRIAL = "TIME_TRIAL";
        public const string TIME_TRIAL_RESET = "TIME_TRIAL_RESET";
        public const string DISABLE_CANCEL = "DISABLE_CANCEL";
        public const string DISABLE_BOMB = "DISABLE_BOMB";
        public const string DISABLE_DELETE = "DISABLE_DELETE";
        public const string DISABLE_RESET_CAMERA = "DISABLE_RESET_CAMERA";

        public static IGameRule CreateRule(JSONNode ruleData)
        {
            string ruleId = ruleData["id"].Value;
            var ruleProps = ruleData["properties"];
            switch (ruleId)
            {
                case TIME_TRIAL_RESET:
                    return TimeLimitResetRule.CreateResetRule(ruleProps);
                case TIME_TRIAL:
                    return TimeLimitRule.Create(ruleProps);
                case DISABLE_CANCEL:
                    return DisableCancelRule.Create(ruleProps);
                case DISABLE_RESET_CAMERA:
                    return DisableResetCameraRule.Create(ruleProps);
                case DISABLE_BOMB:
                    return DisableBombRule.Create(ruleProps);
                case DISABLE_DELETE:
                    return DisableDeleteVoxelRule.Create(ruleProps);
                // An id not listed above logs an error and returns null, so rule arrays built from
                // data, as in RandomChallengeDefinition.GetRules, can hold null entries.
                default:
                    Debug.LogError("Invalid rule data");
                    return null;
            }
        }
    }
}
