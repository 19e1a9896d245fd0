/*
 * Holds one leaderboard row's name, avatar path, time, grade and rank.
 */
namespace Garvotor.Game.Ranking
{
    public class RankingPlayer
    {
        /// <summary>
        /// Leaves Time, Grade and Position at 0, as used for entries in the fake player pool.
        /// </summary>
        public RankingPlayer(string username, string avatar)
        {
            Username = username;
            Avatar = avatar;
        }

        public RankingPlayer(string username, string avatar, int time, int grade, int position)
        {
            Username = username;
            Avatar = avatar;
            Time = time;
            Grade = grade;
            Position = position;
        }
        
        public string Username { get; private set; }
        public string Avatar { get; private set; }
        public int Time { get; private set; }
        public int Grade { get; private set; }
        public int Position { get; private set; }
    }
}
