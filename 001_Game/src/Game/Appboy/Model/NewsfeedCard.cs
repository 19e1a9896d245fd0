/*
 * Display model for one newsfeed card, with the creation time converted to a DateTime and a helper
 * that counts how many calendar days old the card is.
 */
using System;
using Game.Utils;

namespace Game.Appboy.Model
{
    public class NewsfeedCard
    {
        public NewsfeedCard(CardType type, string id, string title, string message, string imageUrl, long creationTime)
        {
            Type = type;
            Id = id;
            Title = title;
            Message = message;
            ImageUrl = imageUrl;
            // The creation time is multiplied by 1000 before conversion, so a value of 60 is
            // passed to GetDateTime as 60000.
            CreationDate = TimeHelper.GetDateTime(creationTime * 1000);
        }

        public CardType Type { get; private set; }
        
        public string Id { get; private set; }
        
        public string Title { get; private set; }

        public string Message { get; private set; }

        public string ImageUrl { get; private set; }

        public DateTime CreationDate { get; private set; }

        /// <summary>
        /// Returns 0 when the card is dated at or after now. Otherwise it subtracts local calendar
        /// dates, not exact times, so a card created at 23:50 yesterday is 1 day old at 00:10
        /// today.
        /// </summary>
        public int GetDaysOld(DateTime now)
        {
            if (CreationDate >= now)
                return 0;
            TimeSpan diff = now.ToLocalTime().Date - CreationDate.ToLocalTime().Date;
            return (int)Math.Floor(diff.TotalDays);
        }
        
        public override string ToString()
        {
            return $"{Type} Id: {Id}, Title: {Title}, Message: {Message}, ImageUrl: {ImageUrl}, CreationDate: {CreationDate.ToShortDateString()}";
        }
    }
}
