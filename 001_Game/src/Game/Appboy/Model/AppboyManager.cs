/*
 * Unity singleton that connects the Appboy SDK to the game's newsfeed and in-app message models.
 * When initialized, it ties Firebase token changes to Appboy push registration and sets up
 * read-state storage that writes to both a memory cache and the game's persistent storage. The
 * Appboy callbacks deliver raw strings. NewsFeedReceived rebuilds the newsfeed list from the
 * supported card types and raises UnreadNewsfeedsChanged, while InAppMessageReceived keeps the
 * latest parsed message. UI code reports views and clicks back through the Register methods.
 * Viewing a card marks it read under a key built from its id, which is what the unread count
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Appboy;
using Appboy.Models;
using Appboy.Models.Cards;
using Appboy.Models.InAppMessage;
using Garvotor.Utils;
using Game.Notifications;
using Game.Utils;
using Game.Utils.Storage;
using UnityEngine;
using UnityEngine.Scripting;

namespace Game.Appboy.Model
{
    /// <summary>
    /// Preserve keeps Unity's code stripping from removing this class.
    /// </summary>
    [Preserve]
    public class AppboyManager : MonoBehaviourSingleton<AppboyManager>
    {
        /// <summary>
        /// The raw Appboy feed is kept so that later view and click reports can find the SDK's Card
        /// objects by id.
        /// </summary>
        private Feed feed;
        private List<NewsfeedCard> newsfeeds = new List<NewsfeedCard>();
        private AppboyStorage _storage;

        public event Action UnreadNewsfeedsChanged;

        /// <summary>
        /// Returns a copy, so callers cannot add to or remove from the internal list.
        /// </summary>
        public List<NewsfeedCard> Newsfeeds => newsfeeds.ToList();

        public IInAppMessage InAppMessage => inAppMessage;
        private IInAppMessage inAppMessage;

        protected override void Initialize()
        {
            // Every Firebase token change goes straight to Appboy push registration.
            FirebaseManager.Instance.TokenChanged += AppboyBinding.RegisterAppboyPushMessages;
            _storage = new AppboyStorage(new MemoryStorage(), GameInstances.storage);
        }

        /// <summary>
        /// A card counts as unread when no read key exists for its id in either the cache or
        /// persistent storage.
        /// </summary>
        public int UnreadNewsfeedsCount => newsfeeds.Count(newsfeed => !_storage.HasKey(GetReadKey(newsfeed)));

        [Preserve]
        public void InAppMessageReceived(string message)
        {
            try
            {
                Debug.LogFormat("AppboyCallbacks.InAppMessageReceived() message: {0}", message);
                // Only the most recent message is kept. A message that fails to parse is logged,
                // and the previously stored message stays.
                inAppMessage = InAppMessageFactory.BuildInAppMessage(message);
                Debug.LogFormat("In-app message received: {0}", inAppMessage);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("AppboyCallbacks.InAppMessageReceived() -> Error processing received in app message {0}", message);
                Debug.LogException(ex);
            }
        }

        [Preserve]
        public void NewsFeedReceived(string message)
        {
            try
            {
                Debug.LogFormat("AppboyCallbacks.NewsFeedReceived() message: {0}", message);
                feed = new Feed(message);
                // The list is replaced before the loop, so a parse failure partway through leaves
                // only the cards built before the error. In that case the change event is not
                // raised.
                newsfeeds = new List<NewsfeedCard>();
                foreach (Card card in feed.Cards)
                {
                    Debug.LogFormat("Card: {0}", card);
                    NewsfeedCard newsfeedCard = BuildNewsfeedCard(card);
                    if (newsfeedCard != null)
                    {
                        newsfeeds.Add(newsfeedCard);
                    }
                }

                UnreadNewsfeedsChanged?.Invoke();
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("AppboyCallbacks.NewsFeedReceived() -> Error processing received newsfeed {0}", message);
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Maps each supported SDK card type to a NewsfeedCard. Text announcements get an empty
        /// image URL, and banners get an empty title and description. Unsupported types are logged
        /// and return null, and the caller skips them.
        /// </summary>
        private static NewsfeedCard BuildNewsfeedCard(Card card)
        {
            if (card is ClassicCard)
            {
                ClassicCard classicCard = (ClassicCard)card;
		        return new NewsfeedCard(CardType.Classic, classicCard.ID, classicCard.Title, classicCard.Description, classicCard.ImageUrl, classicCard.Created);
            }
            if (card is TextAnnouncementCard)
            {
                TextAnnouncementCard textAnnouncementCard = (TextAnnouncementCard)card;
                return new NewsfeedCard(CardType.TextAnnouncement, textAnnouncementCard.ID, textAnnouncementCard.Title, textAnnouncementCard.Description, string.Empty, textAnnouncementCard.Created);
            }
            if (card is CaptionedImageCard)
            {
                CaptionedImageCard captionedImageCard = (CaptionedImageCard)card;
                return new NewsfeedCard(CardType.CaptionedImage, captionedImageCard.ID, captionedImageCard.Title, captionedImageCard.Description, captionedImageCard.ImageUrl, captionedImageCard.Created);
            }
            if (card is BannerCard)
            {
                BannerCard bannerCard = (BannerCard)card;
                return new NewsfeedCard(CardType.Banner, bannerCard.ID, string.Empty, string.Empty, bannerCard.ImageUrl, bannerCard.Created);
            }

            Debug.LogErrorFormat("Unhandled news feed card type received: {0}", card.GetType().Name);
            return null;
        }

        public void RefreshNewsfeeds()
        {
            // Refresh is requested only on Android and iOS players. Elsewhere this call does
            // nothing.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                AppboyBinding.RequestFeedRefresh();
            }
        }

        /// <summary>
        /// Logs an impression on every SDK card with a matching id and stores the read flag. If no
        /// feed has arrived yet, it returns before marking anything read.
        /// </summary>
        public void RegisterNewsfeedViewed(NewsfeedCard newsfeed)
        {
            if (feed == null) return;
            feed.Cards.FindAll(card => card.ID == newsfeed.Id).ForEach(card => card.LogImpression());
            // This does not raise UnreadNewsfeedsChanged. Callers that need the badge refreshed
            // call UpdateUnreads.
            _storage.SetInt(GetReadKey(newsfeed), 1);
        }

        public void RegisterNewsfeedClicked(NewsfeedCard newsfeed)
        {
            if (feed == null) return;
            feed.Cards.FindAll(card => card.ID == newsfeed.Id).ForEach(card => card.LogClick());
        }

        public void RegisterFeedDisplayed()
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                AppboyBinding.LogFeedDisplayed();
            }
        }

        /// <summary>
        /// For example, a card with id "abc" is tracked under "Newsfeed_abc".
        /// </summary>
        private string GetReadKey(NewsfeedCard newsfeed)
        {
            return "Newsfeed_" + newsfeed.Id;
        }

        public void UpdateUnreads()
        {
            UnreadNewsfeedsChanged?.Invoke();
        }
    }

    /// <summary>
    /// IStorage that writes through to a memory cache and to persistent storage. Reads use the
    /// cache only for keys it already holds and otherwise fall through to persistent storage. The
    /// cache starts empty, so values stored in earlier sessions are read from persistent storage
    /// until they are written again.
    /// </summary>
    internal class AppboyStorage : IStorage
    {
        private readonly MemoryStorage _cache;
        private readonly IStorage _storage;

        public AppboyStorage(MemoryStorage cache, IStorage storage)
        {
            _cache = cache;
            _storage = storage;
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            if (IsCached(key)) return _cache.GetInt(key, defaultValue);
            
            return _storage.GetInt(key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            _cache.SetInt(key, value);
            _storage.SetInt(key, value);
        }

        public float GetFloat(string key, float defaultValue = 0)
        {
            if (IsCached(key)) return _cache.GetFloat(key, defaultValue);
            
            return _storage.GetFloat(key, defaultValue);
        }

        private bool IsCached(string key)
        {
            return _cache.HasKey(key);
        }

        public void SetFloat(string key, float value)
        {
            _cache.SetFloat(key, value);
            _storage.SetFloat(key, value);
        }

        public string GetString(string key, string defaultValue = "")
        {
            if (IsCached(key)) return _cache.GetString(key, defaultValue);
            
            return _storage.GetString(key, defaultValue);
        }

        public void SetString(string key, string value)
        {
            _cache.SetString(key, value);
            _storage.SetString(key, value);
        }

        /// <summary>
        /// A key is present if either layer has it.
        /// </summary>
        public bool HasKey(string key)
        {
            return _cache.HasKey(key) || _storage.HasKey(key);
        }

        public void DeleteKey(string key)
        {
            _cache.DeleteKey(key);
            _storage.DeleteKey(key);
        }

        public void DeleteAll()
        {
            _cache.DeleteAll();
            _storage.DeleteAll();
        }

        /// <summary>
        /// Only the persistent layer is saved, because the memory cache has nothing to flush.
        /// </summary>
        public void Save()
        {
            _storage.Save();
        }
    }
}
