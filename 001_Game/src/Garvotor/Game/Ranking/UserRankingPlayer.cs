/*
 * RankingPlayer subtype with no extra members; it passes all five constructor values straight to
 * the base.
 */
namespace Garvotor.Game.Ranking
{
    public class UserRankingPlayer : RankingPlayer
    {
        public UserRankingPlayer(string username, string avatar, int time, int grade, int position)
            : base(username, avatar, time, grade, position)
        {
        }
    }
}
