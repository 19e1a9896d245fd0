/*
 * Sends real HTTP requests built by the game's request factory to an in-process TestServer and
 * checks both what reaches the server and what the game reads back. Run starts the request on the
 * game's coroutine runner, pumps until the coroutine's callback sets done, then reads Error and
 * the response before disposing the request. Each test sets the server's Answer callback first,
 * and afterwards reads what the server received from its Requests queue.
 */
using System.Collections;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;
using Xunit;

namespace Game.Tests
{
    public class HttpTests : EngineTest
    {
        /// <summary>
        /// A new server for each test, disposed in Dispose before the engine's own teardown.
        /// </summary>
        readonly TestServer server = new TestServer();

        public override void Dispose()
        {
            server.Dispose();
            base.Dispose();
        }

        IHttpResponse Run(IHttpRequest request, out string error)
        {
            var done = false;
            // Send yields on the request's Send, so done turns true only after the request has
            // ended, whether it answered, failed or timed out.
            GameInstances.coroutineRunner.StartCoroutine(Send(request, () => done = true));
            // The coroutine advances only while the engine loop is pumped, so Pump runs with done
            // as its stop condition.
            TestServer.Pump(() => done);
            // Error and the response are taken before Dispose, which is the last step.
            error = request.Error;
            var response = request.GetResponse();
            request.Dispose();
            return response;
        }

        static IEnumerator Send(IHttpRequest request, System.Action onDone)
        {
            yield return request.Send();
            onDone();
        }

        [Fact]
        public void PostSendsItsJsonBodyQueryAndHeadersAndAnswersOnTheEngineLoop()
        {
            server.Answer = r => new TestServer.Reply
            {
                Body = "{\"id\":\"u1\"}",
                Headers = { ["Weldaza-Server-Time"] = "1500000000000" }
            };
            var body = new JSONClass();
            body.Add("name", "Ana");
            // The query value carries a space, which the server must see encoded as %20.
            var url = HttpUtils.AddQueryParameter(HttpUtils.AppendPath(server.Url, "/users/u1/profile"), "language", "Spanish es");
            var request = HttpRequestFactory.Post(url, body);
            request.SetHeader("Weldaza-Access-Token", "secret");

            var response = Run(request, out var error);

            Assert.Null(error);
            Assert.True(server.Requests.TryDequeue(out var sent));
            Assert.Equal("POST", sent.Method);
            Assert.Equal("/users/u1/profile", sent.Path);
            Assert.Equal("?language=Spanish%20es", sent.Query);
            Assert.Equal("secret", sent.Headers["Weldaza-Access-Token"]);
            Assert.StartsWith("application/json", sent.ContentType);
            Assert.Equal("Ana", JSON.Parse(sent.Body)["name"].Value);
            Assert.Equal(200, response.StatusCode);
            Assert.True(HttpUtils.IsSuccessCode(response.StatusCode));
            Assert.Equal("u1", JSON.Parse(response.Text)["id"].Value);
            // A lowercase name still finds the header, and a header the server did not send comes
            // back null.
            Assert.Equal("1500000000000", response.GetHeader("weldaza-server-time"));
            Assert.Null(response.GetHeader("Weldaza-Suggested-Version"));
        }

        [Fact]
        public void ServerErrorKeepsStatusTextAndRequiredVersionAndIsNotAConnectionError()
        {
            server.Answer = r => new TestServer.Reply
            {
                Status = 426,
                Body = "{\"error\":\"old\"}",
                Headers = { ["Weldaza-Required-Version"] = "2.1.0" }
            };

            // The path has no leading slash here, and the string body is expected to go out as
            // text/plain.
            var response = Run(HttpRequestFactory.Put(HttpUtils.AppendPath(server.Url, "users/u1/preferences/music"), "off"), out var error);

            server.Requests.TryDequeue(out var sent);
            Assert.Equal("PUT", sent.Method);
            Assert.Equal("off", sent.Body);
            Assert.StartsWith("text/plain", sent.ContentType);
            // A 426 is still a response: Error stays null, and the status, the required-version
            // header and the body can all be read.
            Assert.Null(error);
            Assert.Equal(426, response.StatusCode);
            Assert.False(HttpUtils.IsSuccessCode(response.StatusCode));
            // 426 is neither a success nor a connection error code.
            Assert.False(HttpUtils.IsConnectionErrorCode(response.StatusCode));
            Assert.Equal("2.1.0", response.GetHeader("Weldaza-Required-Version"));
            Assert.Contains("old", response.Text);
        }

        [Fact]
        public void RefusedConnectionAndTimeoutEndWithAnErrorAndNoResponse()
        {
            // A free port has nothing listening, so this connection is refused.
            var refused = Run(HttpRequestFactory.Get("http://127.0.0.1:" + TestServer.FreePort() + "/state"), out var refusedError);

            server.Answer = r => new TestServer.Reply { DelayMs = 3000 };
            var slow = HttpRequestFactory.Delete(HttpUtils.AppendPath(server.Url, "users/u1/blueprint/b1"));
            // A timeout of 200 against a 3000 ms server delay ends the request before the answer
            // comes.
            slow.Timeout = 200;
            var timedOut = Run(slow, out var timeoutError);

            Assert.Null(refused);
            Assert.False(string.IsNullOrEmpty(refusedError));
            Assert.Null(timedOut);
            Assert.Equal("timeout", timeoutError);
            // The timed-out request still reached the server; only its answer was lost.
            Assert.True(server.Requests.TryDequeue(out var sent));
            Assert.Equal("DELETE", sent.Method);
        }
    }
}
