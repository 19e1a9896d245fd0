/*
 * A scroll-list cell that shows a name and has a button reporting that name to the callback given
 * in Setup. Its list position is set through SetScrollCellIndex.
 */
using System.Collections;
using Garvotor.Utils;
using Game.Data.Player;
using Game.Social;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class SocialFriendItemView : MonoBehaviour, ICellIndexable
    {
        public Button FriendButton;

        public TMPro.TextMeshProUGUI NameText;
        private string _name;

        [field: SerializeField]
        public int CurrentIndex { get; private set; }

        public void Setup(string name, System.Action<string> OnCollectionClicked)
        {
            _name = name;

            FriendButton.onClick.AddListener(() =>
            {
                // Captures the parameter, not the field, so each listener added by repeated Setup
                // calls reports the name from its own call.
                OnCollectionClicked(name);
            });
            OnVisible();
        }

        private void OnVisible()
        {


            RefreshText();
            RefreshState();
        }

        private void RefreshText()
        {
            NameText.text = _name;
        }

        private void RefreshState()
        {

        }

        public void SetScrollCellIndex(int idx)
        {
            CurrentIndex = idx;
        }

        /// <summary>
        /// Fills result with the downloaded texture only when the download succeeds and the image
        /// is non-null; otherwise result is left untouched.
        /// </summary>
        IEnumerator DownloadOrCreateThumbnail(string socialId, string thumbnailUrl, string folder, AsyncResult<Texture2D> result)
        {
            ImageDownloader imageDownloaderAndCache = new ImageDownloader();
            imageDownloaderAndCache.Download(thumbnailUrl);

            // Calls the downloader's Update each frame until it reports done.
            yield return new WaitUntil(() => IsImageDownloadComplete(imageDownloaderAndCache));

            if (imageDownloaderAndCache.IsOk)
            {
                Texture2D texture = imageDownloaderAndCache.Image;

                if (texture != null)
                {
                    result.FillData(texture);
                }
            }
            imageDownloaderAndCache = null;
        }

        private bool IsImageDownloadComplete(ImageDownloader imageDownloader)
        {
            imageDownloader.Update();
            return imageDownloader.IsDone;
        }
    }
}
