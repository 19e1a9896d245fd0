/*
 * Downloads an image over HTTP in the background and turns it into a texture when polled. Call
 * Download once, then call Update each frame until IsDone; IsOk, Image and Error then hold the
 * outcome. The texture is built inside Update, so it is built on whichever thread does the
 * polling.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace Game.UI
{
    public class ImageDownloader
    {
        private static readonly HttpClient Client = new HttpClient();

        private Task<byte[]> _download;

        public bool IsDone { get; private set; }
        public bool IsOk { get; private set; }
        public Texture2D Image { get; private set; }
        public string Error { get; private set; }

        public void Download(string url)
        {
            // Clears the previous result. A download that is still running is dropped, not
            // awaited.
            IsDone = false;
            IsOk = false;
            Image = null;
            Error = null;
            try
            {
                _download = Client.GetByteArrayAsync(url);
            }
            catch (Exception e)
            {
                // An exception thrown while starting the request finishes at once with its
                // message.
                Finish(e.Message);
            }
        }

        public void Update()
        {
            if (IsDone || _download == null || !_download.IsCompleted)
            {
                return;
            }
            if (_download.IsFaulted || _download.IsCanceled)
            {
                Finish(_download.Exception != null ? _download.Exception.GetBaseException().Message : "cancelled");
                return;
            }
            // A 2×2 placeholder that LoadImage resizes to the decoded image.
            var texture = new Texture2D(2, 2);
            if (texture.LoadImage(_download.Result))
            {
                Image = texture;
                IsOk = true;
                Finish(null);
            }
            else
            {
                Finish("invalid image");
            }
        }

        private void Finish(string error)
        {
            Error = error;
            IsDone = true;
            _download = null;
        }
    }
}
