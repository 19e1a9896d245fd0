/*
 * Shows one newsfeed card in a list cell: its title, message, a localized age label and, when the
 * card has an image address, a downloaded picture. Setup stores the card, fills the texts at once
 * and then starts the image step, so the card must be set before anything else runs. The image
 * step runs as a coroutine that hides the picture and shows the loading indicator, starts the
 * download, and checks it once per frame until it reports done. A picture is shown only when the
 * download succeeded and produced a texture.
 */
using Game.Appboy.Model;
using Game.Localization;
using Garvotor.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Game.UI
{
    public class NewsfeedView : MonoBehaviour
    {
        public TextMeshProUGUI titleText;
        public TextMeshProUGUI messageText;
        public TextMeshProUGUI dateText;
        public GameObject mask;
        public GameObject loading;
        public RawImage image;

        NewsfeedCard _newsfeed;
        /// <summary>
        /// Each view owns its own downloader, so several cells can fetch images at the same time
        /// without sharing state.
        /// </summary>
        readonly ImageDownloader _imageDownloader = new ImageDownloader();

        public void Setup(NewsfeedCard newsfeed)
        {
            _newsfeed = newsfeed;
            UpdateTexts();
            StartImageDownload();
        }

        void UpdateTexts()
        {
            SetText(titleText, _newsfeed.Title);
            SetText(messageText, _newsfeed.Message);
            SetText(dateText, GetDateText());
        }

        /// <summary>
        /// A missing label is skipped; an empty or null string hides the label's GameObject instead
        /// of leaving it blank.
        /// </summary>
        static void SetText(TMP_Text text, string str)
        {
            if (text == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(str))
            {
                text.gameObject.SetActive(false);
            }
            else
            {
                text.text = str;
            }
        }

        /// <summary>
        /// Picks the text key from the card's age at server time. For example, 0 days gives the
        /// "today" key, 1 gives the singular key with "1", and 3 gives the plural key with "3".
        /// </summary>
        string GetDateText()
        {
            var daysOld = _newsfeed.GetDaysOld(Game.Utils.TimeHelper.ServerTime);

            switch (daysOld)
            {
                case 0:
                    return MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_news_today");
                case 1:
                    return MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_news_days_ago", daysOld.ToString());
                default:
                    return MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_news_days_ago_plural", daysOld.ToString());
            }
        }

        /// <summary>
        /// With no mask assigned, nothing happens and the loading and image objects keep their
        /// prefab state. An empty address hides the whole mask, so the cell shows no image area at
        /// all.
        /// </summary>
        void StartImageDownload()
        {
            if (mask == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(_newsfeed.ImageUrl))
            {
                mask.SetActive(false);
            }
            else
            {
                StartCoroutine(DownloadImage());
            }
        }

        IEnumerator DownloadImage()
        {
            ShowLoadingImage();

            _imageDownloader.Download(_newsfeed.ImageUrl);
            // WaitUntil calls the predicate once per frame, and the predicate itself drives the
            // downloader forward.
            yield return new WaitUntil(IsImageDownloadComplete);

            ShowDownloadedImage();
        }

        void ShowLoadingImage()
        {
            SetImageVisibility(false);
        }

        bool IsImageDownloadComplete()
        {
            // The downloader is advanced here rather than on its own, so the check must run every
            // frame for the download to progress.
            _imageDownloader.Update();
            return _imageDownloader.IsDone;
        }

        /// <summary>
        /// On failure or a null texture nothing changes, so the loading indicator stays visible and
        /// the image stays hidden.
        /// </summary>
        void ShowDownloadedImage()
        {
            if (_imageDownloader.IsOk)
            {
                var texture = _imageDownloader.Image;
                if (texture != null)
                {
                    image.texture = texture;
                    SetImageVisibility(true);
                }
            }
        }

        /// <summary>
        /// The loading indicator and the image are always toggled in opposite directions, and each
        /// is checked for null on its own.
        /// </summary>
        void SetImageVisibility(bool visible)
        {
            if (loading != null)
            {
                loading.SetActive(!visible);
            }
            if (image != null)
            {
                image.gameObject.SetActive(visible);
            }
        }
    }
}
