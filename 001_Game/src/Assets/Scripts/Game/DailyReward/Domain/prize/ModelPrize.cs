/*
 * Prize that grants a model, given by a blueprint id and a url; Type is fixed to Model, and
 * DailyReward reads BlueprintId from the first such prize.
 */
namespace Assets.Scripts.Game.DailyReward.Domain.prize {
    public class ModelPrize : IDailyRewardPrize {
        public ModelPrize(string blueprintId, string url) {
            Type = DailyRewardPrizeType.Model;
            BlueprintId = blueprintId;
            Url = url;
        }

        public string BlueprintId { get; set; }

        public string Url { get; set; }
        
        public DailyRewardPrizeType Type { get; private set; }
    }
}
