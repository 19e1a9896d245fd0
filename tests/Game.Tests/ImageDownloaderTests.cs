/*
 * Starts two image downloads at once against a local test server and checks how each ends. The
 * path ending in thumb.png gets the fixture bytes and must become a texture of the asserted size.
 * The other path gets a 404 and must report failure with no image. Both downloaders move forward
 * only through Update, which is called inside the server's pump loop until each reports done.
 */
using Game.UI;
using Xunit;

namespace Game.Tests
{
    public class ImageDownloaderTests : EngineTest
    {
        static readonly byte[] Png =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 0x0D, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 64, 0, 0, 0, 32, 8, 6, 0, 0, 0
        };

        [Fact]
        public void DownloadsAThumbnailIntoATextureAndReportsFailures()
        {
            using (var server = new TestServer())
            {
                // Any path that does not end in thumb.png gets the 404 reply, so other.png
                // exercises the failure branch.
                server.Answer = r => r.Path.EndsWith("thumb.png")
                    ? new TestServer.Reply { Bytes = Png }
                    : new TestServer.Reply { Status = 404, Body = "missing" };
                var ok = new ImageDownloader();
                var missing = new ImageDownloader();

                ok.Download(server.Url + "thumb.png");
                missing.Download(server.Url + "other.png");
                // Both downloaders are updated on every pass, and the loop ends only when both are
                // done.
                TestServer.Pump(() => { ok.Update(); missing.Update(); return ok.IsDone && missing.IsDone; });

                Assert.True(ok.IsOk);
                Assert.Equal(64, ok.Image.width);
                Assert.Equal(32, ok.Image.height);
                Assert.False(missing.IsOk);
                Assert.Null(missing.Image);
            }
        }
    }
}
