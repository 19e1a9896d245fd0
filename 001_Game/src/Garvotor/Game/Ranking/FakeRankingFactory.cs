/*
 * Loads the fake player list from a bundled JSON asset and turns each entry into a RankingPlayer
 * with a random avatar. The result is a FakeRanking.
 */
using System.Linq;
using Garvotor.Utils.Assets;
using Game.PlayerData;
using SimpleJSON;
using UnityEngine;

namespace Garvotor.Game.Ranking
{
    public static class FakeRankingFactory
    {
        private const string PATH = "Data/ranking.json";

        public static FakeRanking Create()
        {
            TextAsset asset = AssetsManager.Load<TextAsset>(PATH);
            if (asset == null)
            {
                Debug.LogErrorFormat("File {0} not found", PATH);
                // Throwing null raises a NullReferenceException after the error has been logged.
                throw null;
            }
            var ranking = JSON.Parse(asset.text);
            return new FakeRanking(
                ranking.Childs
                   .Select(ToRankingPlayer)
                   .ToList()
            );
        }

        private static RankingPlayer ToRankingPlayer(JSONNode json)
        {
            // Only a name and an avatar path are kept; time, grade and position stay 0 until
            // FakeRanking fills them.
            return new RankingPlayer(json["name"]  , GetRandomAvatar(json["gender"]));
        }

        private static string GetRandomAvatar(string gender)
        {
            var values = UserAvatar.GetValues(typeof(UserAvatar));
            // Integer Random.Range excludes its upper bound, so the drawn number lies in 0 to
            // Length-3 before it is cast to UserAvatar.
            var userAvatar = (UserAvatar) Random.Range(0, values.Length - 2);
            return FakeRankingUtils.GetAvatarTexturePath(gender, userAvatar);
        }
    }
}
