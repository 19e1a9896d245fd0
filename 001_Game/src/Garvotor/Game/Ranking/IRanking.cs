/*
 * Builds a top ranking of RankingPlayer entries from a StageCompletedData value.
 */
using System.Collections.Generic;
using Game.Data.Challenge;

namespace Garvotor.Game.Ranking
{
    public interface IRanking
    {
        List<RankingPlayer> GetTopRanking(StageCompletedData currentStageCompletedData);
    }
}
