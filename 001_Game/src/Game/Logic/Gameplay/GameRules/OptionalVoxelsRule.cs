/*
 * Ends the game once enough obligatory voxels are correct, optionally also requiring that no
 * incorrect voxels are placed.
 */
namespace Game.Logic.Gameplay.GameRules
{
    public class OptionalVoxelsRule : BaseGameRule
    {
        private readonly int _percentage;
        private readonly bool _withoutIncorrectVoxels;

        public OptionalVoxelsRule(int percentage, bool withoutIncorrectVoxels, RuleType.Result result) : base(result)
        {
            _percentage = percentage;
            _withoutIncorrectVoxels = withoutIncorrectVoxels;
        }

        public override bool GameUpdate(GameplayData data)
        {
            // With no obligatory voxels, the rule keeps the game going and never triggers.
            if (data.ModelTotalObligatoryVoxels <= 0)
            {
                return true;
            }
            // Cross-multiplying avoids a division. Example: 7 correct of 10 at 70 percent gives
            // 700 >= 700, which passes.
            bool enoughVoxels = data.CurrentCorrectObligatoryVoxels * 100 >= _percentage * data.ModelTotalObligatoryVoxels;
            bool clean = !_withoutIncorrectVoxels || data.CurrentIncorrectVoxels == 0;
            // Returns false, meaning the rule is met, only when both conditions hold.
            return !(enoughVoxels && clean);
        }
    }
}
