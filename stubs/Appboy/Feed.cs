// Stand-in for the Braze (Appboy-era) Unity SDK's Appboy.Models.Feed: the news feed cards parsed from the SDK's JSON message (SDK stand-in, see README).
using System.Collections.Generic;
using Appboy.Models.Cards;
using SimpleJSON;
using UnityEngine;

namespace Appboy.Models
{
    public class Feed
    {
        public Feed(string message)
        {
            var json = JSON.Parse(message);
            IsFromOfflineStorage = json["isFromOfflineStorage"].AsBool;
            var cards = json["mFeedCards"] as JSONArray ?? (JSONArray)JSON.Parse(json["mFeedCards"].Value);
            Cards = new List<Card>();
            foreach (JSONNode cardJson in cards)
            {
                var card = CardFactory.BuildCard(cardJson);
                if (card != null)
                    Cards.Add(card);
                else
                    Debug.LogFormat("Unknown card type, skipped: {0}", cardJson);
            }
        }

        public List<Card> Cards { get; private set; }
        public bool IsFromOfflineStorage { get; private set; }
    }
}
