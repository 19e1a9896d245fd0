/*
 * Holds a rule set and drives it. GameStart clears any earlier result and starts every rule.
 * GameUpdate polls the enabled rules in the order they were added and stops at the first one
 * returning false, remembering it. GameFinish hands that rule out once and then clears it. Both
 * loops run over a copy of the list, so rules can be added or removed during a call.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Logic.Gameplay.GameRules
{
    public class RulesManager
    {
        private readonly List<IGameRule> _rules = new List<IGameRule>();
        private IGameRule _completedRule;

        public IEnumerable<IGameRule> Rules
        {
            get { return _rules; }
        }

        public static bool RulesSetContainsType<T>(IGameRule[] rules)
        {
            // A null array gives false.
            return rules != null && rules.Any(rule => rule is T);
        }

        public void AddRule(IGameRule rule)
        {
            // Null and duplicate references are ignored, so each rule is started and polled once
            // per pass.
            if (rule != null && !_rules.Contains(rule))
            {
                _rules.Add(rule);
            }
        }

        public void AddRules(IGameRule[] rules)
        {
            if (rules == null)
            {
                return;
            }
            foreach (var rule in rules)
            {
                AddRule(rule);
            }
        }

        public void RemoveRule(IGameRule rule)
        {
            _rules.Remove(rule);
        }

        public T GetRuleByType<T>() where T : class, IGameRule
        {
            // Matches the exact type only, so asking for TimeLimitRule does not return a
            // TimeLimitResetRule.
            return _rules.FirstOrDefault(rule => rule.GetType() == typeof(T)) as T;
        }

        public void GameStart(GameplayData data)
        {
            _completedRule = null;
            foreach (var rule in _rules.ToList())
            {
                rule.GameStart(data);
            }
        }

        public bool GameUpdate(GameplayData data)
        {
            foreach (var rule in _rules.ToList())
            {
                // Disabled rules are skipped. When several rules would end the game on the same
                // update, the one added earliest wins.
                if (rule.IsEnabled && !rule.GameUpdate(data))
                {
                    _completedRule = rule;
                    return false;
                }
            }
            return true;
        }

        public IGameRule GameFinish(GameplayData data)
        {
            var completedRule = _completedRule;
            _completedRule = null;
            return completedRule;
        }
    }
}
