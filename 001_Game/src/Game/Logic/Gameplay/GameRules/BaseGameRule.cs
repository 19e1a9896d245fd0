/*
 * Base for gameplay rules. It stores the rule's result type, starts enabled, and supplies empty
 * defaults for subclasses to override: no screen module, nothing on game start, and a GameUpdate
 * that returns true.
 */
namespace Game.Logic.Gameplay.GameRules
{
    public abstract class BaseGameRule : IGameRule
    {
        private readonly RuleType.Result _result;

        protected BaseGameRule(RuleType.Result result)
        {
            _result = result;
            IsEnabled = true;
        }

        public bool IsEnabled { get; private set; }

        public RuleType.Result GetRuleType()
        {
            return _result;
        }

        public virtual string GetScreenModuleName()
        {
            return null;
        }

        public void SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
        }

        public virtual void GameStart(GameplayData data)
        {
        }

        public virtual bool GameUpdate(GameplayData data)
        {
            return true;
        }
    }
}
