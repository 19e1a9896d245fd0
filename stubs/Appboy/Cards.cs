// Stand-in for the Braze (Appboy-era) Unity SDK's Appboy.Models.Cards news feed cards, read from each card's JSON; logging an impression or click reaches no Braze service (SDK stand-in, see README).
using SimpleJSON;

namespace Appboy.Models.Cards
{
    public class Card
    {
        public Card(JSONNode json)
        {
            ID = json["id"];
            Type = json["type"];
            Viewed = json["viewed"].AsBool;
            Created = json["created"].AsLong;
            Updated = json["updated"].AsLong;
        }

        public string ID { get; private set; }
        public string Type { get; private set; }
        public bool Viewed { get; private set; }
        public long Created { get; private set; }
        public long Updated { get; private set; }

        /// <summary>
        /// Empty in this stub, so no impression is ever recorded; in the Braze SDK this call
        /// reports the card's impression to Braze.
        /// </summary>
        public void LogImpression() { }

        /// <summary>
        /// Empty here as well; in the Braze SDK this call reports the card click to Braze.
        /// </summary>
        public void LogClick() { }

        public override string ToString()
        {
            return string.Format("{0}: ID={1}, Viewed={2}, Created={3}, Updated={4}", GetType().Name, ID, Viewed, Created, Updated);
        }
    }

    public class ClassicCard : Card
    {
        public ClassicCard(JSONNode json) : base(json)
        {
            Title = json["title"];
            Description = json["description"];
            ImageUrl = json["image"];
        }

        public string Title { get; private set; }
        public string Description { get; private set; }
        public string ImageUrl { get; private set; }
    }

    public class TextAnnouncementCard : Card
    {
        public TextAnnouncementCard(JSONNode json) : base(json)
        {
            Title = json["title"];
            Description = json["description"];
        }

        public string Title { get; private set; }
        public string Description { get; private set; }
    }

    public class CaptionedImageCard : Card
    {
        public CaptionedImageCard(JSONNode json) : base(json)
        {
            Title = json["title"];
            Description = json["description"];
            ImageUrl = json["image"];
        }

        public string Title { get; private set; }
        public string Description { get; private set; }
        public string ImageUrl { get; private set; }
    }

    public class BannerCard : Card
    {
        public BannerCard(JSONNode json) : base(json)
        {
            ImageUrl = json["image"];
        }

        public string ImageUrl { get; private set; }
    }

    public static class CardFactory
    {
        public static Card BuildCard(JSONNode json)
        {
            switch ((string)json["type"])
            {
                case "short_news": return new ClassicCard(json);
                case "text_announcement": return new TextAnnouncementCard(json);
                case "captioned_image": return new CaptionedImageCard(json);
                case "banner_image": return new BannerCard(json);
                default: return null;
            }
        }
    }
}
