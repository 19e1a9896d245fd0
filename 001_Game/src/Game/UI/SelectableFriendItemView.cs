/*
 * A scroll-list cell for picking a friend. Setup stores the friend and the selection callback,
 * wires the toggle to report changes, starts downloading the friend's avatar and shows the name.
 * The scroll list records the cell's position through SetScrollCellIndex.
 */
using System;
using System.Collections;
using Game.Social;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class SelectableFriendItemView : MonoBehaviour, ICellIndexable
    {
        public Toggle FriendToggle;

        public TMPro.TextMeshProUGUI NameText;
        private SocialFriend _friend;

        public Image AvatarImg;
        private Action<SocialFriend, bool> _onSelectionChange;

        [field: SerializeField]
        public int CurrentIndex { get; private set; }

        public void Setup(SocialFriend friend, Action<SocialFriend, bool> onSelectionChange)
        {
            _onSelectionChange = onSelectionChange;
            _friend = friend;

            // Each Setup call adds another listener, and because the lambda reads the fields, a
            // reused cell reports the latest friend once for every call made.
            FriendToggle.onValueChanged.AddListener(value =>
            {
                _onSelectionChange(_friend, value);
            });

            // StartCoroutine needs an active GameObject, so Setup has to run while the cell is
            // active.
            StartCoroutine(DownloadOrCreateThumbnail(_friend));
            OnVisible();
        }

        private void OnVisible()
        {


            RefreshText();
            RefreshState();
        }

        private void RefreshText()
        {
            NameText.text = _friend.Name;
        }

        private void RefreshState()
        {

        }

        public void SetScrollCellIndex(int idx)
        {
            CurrentIndex = idx;
        }

        IEnumerator DownloadOrCreateThumbnail(SocialFriend friend)
        {
            var result = new AsyncResult<Texture>();

            ImageDownloader imageDownloaderAndCache = new ImageDownloader();
            imageDownloaderAndCache.Download(friend.ThumbnailUrl);

            // The predicate runs once per frame and drives the downloader's Update until it
            // reports done.
            yield return new WaitUntil(() => IsImageDownloadComplete(imageDownloaderAndCache));

            if (imageDownloaderAndCache.IsOk)
            {
                Texture2D texture = imageDownloaderAndCache.Image;

                if (texture != null)
                {
                    result.FillData(texture);
                    // Builds a sprite over the whole texture with a centred pivot. On failure or a
                    // null image, the avatar is left as it was.
                    AvatarImg.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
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
