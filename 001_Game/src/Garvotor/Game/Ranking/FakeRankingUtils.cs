/*
 * Converts between stage grades and leaderboard ranks, and builds avatar texture paths.
 */
using Game.PlayerData;
using UnityEngine;

namespace Garvotor.Game.Ranking
{
    public static class FakeRankingUtils
    {
        private const int MAX_POSITION = 17;
        private const int MID_POSITION = 12;
        private const int MIN_POSITION = 6;
        private const string AVATARS_MALE_SPRITES_PREFIX = "AvatarMale";
        private const string AVATARS_FEMALE_SPRITES_PREFIX = "AvatarFemale";

        /// <summary>
        /// Random.Range(int, int) excludes its upper bound, so grade 1 gives ranks 13–16, grade 2
        /// gives 7–11, grade 3 gives 1–5, and any other grade gives 17–19.
        /// </summary>
        public static int GetPosition(int grade)
        {
            switch (grade)
            {
                case 1:
                    return NextRandom(MID_POSITION + 1, MAX_POSITION);
                case 2:
                    return NextRandom(MIN_POSITION + 1, MID_POSITION);
                case 3:
                    return NextRandom(1, MIN_POSITION);
                default :
                    return NextRandom(MAX_POSITION, 20);
            }
        }

        /// <summary>
        /// Ranks 1–6 map to grade 3, 7–12 to 2 and 13–17 to 1; ranks below 1 or above 17 map to 0.
        /// </summary>
        public static int GetGrade(int position)
        {
            if (position >= 1 && position <= MIN_POSITION)
                return 3;
            if (position > MIN_POSITION && position <= MID_POSITION)
                return 2;
            if (position > MID_POSITION && position <= MAX_POSITION)
                return 1;
            return 0;
        }

        public static string GetAvatarTexturePath(string gender, UserAvatar avatar)
        {
            var avatarId = avatar.ToString();
            // The path takes the gender prefix ("FEMALE" must match exactly, anything else counts
            // as male) and the last character of the avatar's enum name. An enum name ending in
            // '2' gives "Textures/Avatar/AvatarFemale2".
            return string.Format("{0}{1}{2}","Textures/Avatar/", gender.Equals("FEMALE") ? AVATARS_FEMALE_SPRITES_PREFIX : AVATARS_MALE_SPRITES_PREFIX, avatarId.Substring(avatarId.Length - 1,1));
        }

        private static int NextRandom(int from, int to)
        {
            return Random.Range(from, to);
        }
    }
}
