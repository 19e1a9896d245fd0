/*
 * Builds a nine-row leaderboard around the player by mixing in randomly chosen fake players. The
 * constructor keeps at most 30 of the source players, taken from a random contiguous window and
 * shuffled. On each GetTopRanking call it picks nine of those and draws a rank for the user from
 * the stage grade. It then gives each row a rank, a grade and a time scaled from the user's time,
 * and finally writes the user into their own row. selectedPlayers is rebuilt on every call, and
 * the stored pool keeps its original entries.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Data.Challenge;
using Game.Facades;
using Game.PlayerData;
using UnityEngine;

namespace Garvotor.Game.Ranking
{
    public class FakeRanking : IRanking
    {
        private const int RANKING_SIZE = 9;
        private const int INITIAL_PLAYERS_SIZE = 30;
        private readonly List<RankingPlayer> fakeRankingPlayers;
        private List<RankingPlayer> selectedPlayers;

        public FakeRanking(List<RankingPlayer> fakeRankingPlayers)
        {
            // Takes the source count capped at 30; with 45 source players it keeps 30, with 12 it
            // keeps all 12.
            int players = fakeRankingPlayers.Count > INITIAL_PLAYERS_SIZE ? INITIAL_PLAYERS_SIZE : fakeRankingPlayers.Count;
            this.fakeRankingPlayers = SelectFakePlayersRandomRange(fakeRankingPlayers, players);
            selectedPlayers = new List<RankingPlayer>();
        }

        public List<RankingPlayer> GetTopRanking(StageCompletedData currentStageCompletedData)
        {
            // The pool needs at least nine players, otherwise GetRange throws.
            selectedPlayers = SelectFakePlayersRandomRange(fakeRankingPlayers, RANKING_SIZE);
            int userPosition = FakeRankingUtils.GetPosition(currentStageCompletedData.Grade);
            // Rows cover ranks offset+1 to offset+9. A rank above 4 puts the user on the fourth
            // row, as rank 9 gives offset 5 and rows 6 to 14. Ranks 1 to 4 keep offset 0.
            var fakePlayerOffset = userPosition > 4 ? userPosition - 4 : 0;
            Debug.Log($"User position: {userPosition} offset: {fakePlayerOffset}");
            CalculateFakePlayersTime(currentStageCompletedData, userPosition, (int) fakePlayerOffset);
            // Must run after CalculateFakePlayersTime, which fills every row including the user's,
            // so the user's entry overwrites it.
            PutUserInRanking(currentStageCompletedData, userPosition, (int) fakePlayerOffset);
            selectedPlayers.ForEach(player => Debug.Log(player.Username+ " time: "+player.Time+ " avatar: "+player.Avatar+ " stras: "+player.Grade+ " position: "+player.Position));
            return selectedPlayers;
        }

        private List<RankingPlayer> SelectFakePlayersRandomRange(List<RankingPlayer> sourceFakePlayers, int size)
        {
            // Integer Random.Range excludes its upper bound, so the start lies in 0 to
            // Count-size-1. When Count equals size, Unity returns 0 and the whole list is taken.
            int randomOffset = NextRandomOffset(sourceFakePlayers, size);
            // GetRange returns a new list, so the shuffle below leaves the source list untouched.
            var fakePlayers = sourceFakePlayers.GetRange(randomOffset, size);
            // Fisher–Yates shuffle: each position i swaps with a random j from 0 to i inclusive.
            for (int i = fakePlayers.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                var tmp = fakePlayers[i];
                fakePlayers[i] = fakePlayers[j];
                fakePlayers[j] = tmp;
            }

            return fakePlayers;
        }


        private void CalculateFakePlayersTime(StageCompletedData currentStageCompletedData, int userPosition, int fakePlayerPositionOffset)
        {
            int referenceTime = currentStageCompletedData.Seconds;
            for (int offset = 1; offset <= selectedPlayers.Count; offset++)
            {
                var fakePlayerPosition = fakePlayerPositionOffset + offset;
                // Rows ranked ahead of the user get a negative sign and so faster times; the
                // user's own row and rows behind get a positive one.
                var sign = GetSign(fakePlayerPosition, userPosition);
                var deltaPosition = GetDistanceBeteewnUserPositionAndCurrent(userPosition, fakePlayerPosition);
                // With the user at rank 9 in 60 seconds, row 6 has delta 0.3, a factor between
                // 0.21 and 0.3, and a time of about 60×(1−0.25)=45.
                var time = (int) Mathf.RoundToInt(referenceTime * GetRandomTimeModifier(sign, deltaPosition));
                var grade = (int) FakeRankingUtils.GetGrade(fakePlayerPosition);
                var fakePlayerToCorrect = selectedPlayers[offset - 1];
                // Each row is replaced by a new RankingPlayer, so the pooled entries never receive
                // times or positions.
                selectedPlayers[offset - 1] = new RankingPlayer(fakePlayerToCorrect.Username, fakePlayerToCorrect.Avatar, time, grade, fakePlayerPosition);
            }
        }

        private float GetRandomTimeModifier(int sign, float deltaPosition)
        {
            return 1.0f + sign * NextRandomFactor(deltaPosition);
        }

        private static float GetDistanceBeteewnUserPositionAndCurrent(int userPosition, int fakePlayerPosition)
        {
            // Every rank of distance adds 0.1, so three ranks give 0.3.
            return Mathf.Abs((fakePlayerPosition - userPosition) / 10.0f);
        }

        private void PutUserInRanking(StageCompletedData currentStageCompletedData, int userPosition, int fakePlayerPositionOffset)
        {
            var userProfile = PlayerFacade.Instance.GetProfile();
            var userName = userProfile.Name;
            var avatarPath = FakeRankingUtils.GetAvatarTexturePath(userProfile.Gender.ToString(), userProfile.AvatarId);
            // The index is userPosition-1 when the offset is 0 and 3 otherwise, so it always falls
            // within the first four rows.
            selectedPlayers[userPosition - fakePlayerPositionOffset - 1] = new UserRankingPlayer(
                userName,
                avatarPath,
                currentStageCompletedData.Seconds,
                currentStageCompletedData.Grade,
                userPosition
            );
        }

        private int GetSign(int position, int userPosition)
        {
            return position < userPosition ? -1 : 1;
        }

        private float NextRandomFactor(float time)
        {
            // Float Random.Range includes both ends, giving a factor in [time−0.09, time]; at
            // distance 0 it can be slightly negative.
            return Random.Range(time - 0.09f, time);
        }

        private int NextRandomOffset(ICollection sourceFakePlayers, int rankingSize)
        {
            return Random.Range(0, sourceFakePlayers.Count - rankingSize);
        }
    }
}
