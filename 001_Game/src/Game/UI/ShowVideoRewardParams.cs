/*
 * Immutable settings for ShowVideoRewardButton.Initialize: model definition, soft currency reward,
 * rarity and challenge labels, and an optional display gate.
 */
using System;
using Game.GameData;

namespace Game.UI
{
    public class ShowVideoRewardParams
    {
        public ShowVideoRewardParams(BlueprintDefinition definition, int softCurrencyReward, string modelRarity,
            string challengeType, Func<bool> canShare = null)
        {
            Definition = definition;
            SoftCurrencyReward = softCurrencyReward;
            ModelRarity = modelRarity;
            ChallengeType = challengeType;
            // Without a gate the button is allowed by default, though it still needs a loaded ad
            // and a finished tutorial.
            CanShare = canShare ?? (() => true);
        }

        public BlueprintDefinition Definition { get; private set; }
        public int SoftCurrencyReward { get; private set; }
        public string ModelRarity { get; private set; }

        public string ChallengeType { get; private set; }
        public Func<bool> CanShare { get; private set; }
    }
}
