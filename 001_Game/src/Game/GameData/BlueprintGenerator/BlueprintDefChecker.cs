/*
 * Validates a blueprint against a list of free-mode rules, always adding the connections rule at
 * the end, and returns the first error found or null.
 */
using System.Collections.Generic;
using Game.Logic.FreeMode.FreeModeRules;

namespace Game.GameData.BlueprintGenerator
{
    public class BlueprintDefChecker
    {
        public BlueprintDefChecker()
        {
        }

        public static FreeModeRuleError CheckBlueprint(List<BaseFreeModeRule> rules, BlueprintDefinition bpDefinition)
        {
            // Mutates the caller's list. The connections rule is checked last, and each call
            // appends another copy.
            rules.Add(new ConnectionsFreeModeRule("TID_popup_freemode_error_connect"));

            // Rules are tried in list order, and checking stops at the first non-null error.
            foreach (BaseFreeModeRule r in rules)
            {
                FreeModeRuleError e = r.ValidateBlueprint(bpDefinition);
                if (e != null)
                {
                    return e;
                }
            }

            return null;
        }
    }
}
