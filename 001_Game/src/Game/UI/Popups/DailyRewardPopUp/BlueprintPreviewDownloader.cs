/*
 * Shows a loading indicator while a blueprint thumbnail downloads, then puts the texture into an
 * Image as a sprite pivoted at its centre. Download hides the image and starts the coroutine on a
 * shared runner, so the work goes on after the caller drops the downloader.
 */
using System.Collections;
using Garvotor.Utils;
using Game.Blueprints;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Popups.DailyRewardPopUp
{
    public class BlueprintPreviewDownloader
    {
        private readonly Image _destinationImage;
        private readonly GameObject _loadingFeedback;

        public BlueprintPreviewDownloader(Image destinationImage, GameObject loadingFeedback)
        {
            _destinationImage = destinationImage;
            _loadingFeedback = loadingFeedback;
        }

        public void Download(string blueprintId, string url)
        {
            _destinationImage.gameObject.SetActive(false);
            _loadingFeedback.SetActive(true);
            GameInstances.coroutineRunner.StartCoroutine(DownloadImage(blueprintId, url));
        }

        private IEnumerator DownloadImage(string blueprintId, string url)
        {
            AsyncResult<Texture2D> texture = MonoBehaviourSingleton<BlueprintsManager>.Instance.DownloadDailyRewardThumbnail(blueprintId, url);

            yield return new WaitUntil(() => texture.IsDone);

            // On failure nothing changes, so the loading indicator stays on and the image stays
            // hidden.
            if (texture.Success) ShowDownloadedImage(texture.Data);
        }

        private void ShowDownloadedImage(Texture2D texture)
        {
            _destinationImage.gameObject.SetActive(true);
            _loadingFeedback.SetActive(false);

            // A successful result with a null texture still reveals the image, keeping its
            // previous sprite.
            if (texture != null)
            {
                _destinationImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                _destinationImage.SetNativeSize();
            }
        }
    }
}
