/*
 * Immutable bundle of what ShareModelButton.Initialize needs: model definition, soft currency
 * reward, rarity and challenge labels, portrait manager and an optional share gate.
 */
using System;
using Game.GameData;

namespace Game.UI
{
    public class ShareModelParams
    {
        public ShareModelParams(BlueprintDefinition definition, int softCurrencyReward, string modelRarity, string challengeType, ModelPortraitManager portraitManager, Func<bool> canShare = null)
        {
            Definition = definition;
            SoftCurrencyReward = softCurrencyReward;
            ModelRarity = modelRarity;
            ChallengeType = challengeType;
            // A missing gate becomes a lambda that returns true, so CanShare is never null and can
            // be invoked directly.
            CanShare = canShare ?? (() => true);
            PortraitManager = portraitManager;
        }

        public BlueprintDefinition Definition { get; private set; }
        public int SoftCurrencyReward { get; private set; }
        public string ModelRarity { get; private set; }

        public string ChallengeType { get; private set; }
        public Func<bool> CanShare { get; private set; }

        public ModelPortraitManager PortraitManager { get; private set; }
    }
}
