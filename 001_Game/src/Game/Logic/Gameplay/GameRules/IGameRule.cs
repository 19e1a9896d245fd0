/*
 * RulesManager starts every rule, then polls GameUpdate on the enabled ones; a false result marks
 * that rule as completed.
 */
namespace Game.Logic.Gameplay.GameRules
{
    public interface IGameRule
    {
        bool IsEnabled { get; }
        RuleType.Result GetRuleType();
        string GetScreenModuleName();
        void SetEnabled(bool enabled);
        void GameStart(GameplayData data);
        bool GameUpdate(GameplayData data);
    }
}
