/*
 * Builds HTTP requests that are sent through one shared HttpClient and awaited from a Unity
 * coroutine. Send starts the request on a background task and yields each frame until it
 * completes. It then stores either a response or an Error message, so GetResponse is meaningful
 * only after Send finishes. Dispose cancels any request in flight. Response headers are merged
 * into one case-insensitive map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SimpleJSON;

namespace Game.Utils.Http
{
    public static class HttpRequestFactory
    {
        /// <summary>
        /// The client's own timeout is turned off, and each request enforces its Timeout through a
        /// cancellation token instead.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        public static IHttpRequest Get(string url)
        {
            return new HttpRequest(HttpMethod.Get, url, null, null);
        }

        public static IHttpRequest Delete(string url)
        {
            return new HttpRequest(HttpMethod.Delete, url, null, null);
        }

        public static IHttpRequest Post(string url, JSONClass body)
        {
            // A null body sends no content.
            return new HttpRequest(HttpMethod.Post, url, Serialize(body), "application/json");
        }

        public static IHttpRequest Put(string url, JSONClass body)
        {
            return new HttpRequest(HttpMethod.Put, url, Serialize(body), "application/json");
        }

        public static IHttpRequest Put(string url, string body)
        {
            // Sends the string as it is, as UTF-8 text/plain.
            return new HttpRequest(HttpMethod.Put, url, body, "text/plain");
        }

        private static string Serialize(JSONClass body)
        {
            return body != null ? body.ToString() : null;
        }

        private class HttpRequest : IHttpRequest
        {
            private readonly HttpMethod method;
            private readonly string url;
            private readonly string body;
            private readonly string contentType;
            private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
            private CancellationTokenSource cancellation;
            private IHttpResponse response;

            public HttpRequest(HttpMethod method, string url, string body, string contentType)
            {
                this.method = method;
                this.url = url;
                this.body = body;
                this.contentType = contentType;
            }

            /// <summary>
            /// Measured in milliseconds. Zero or less means no time limit.
            /// </summary>
            public int Timeout { get; set; }
            public string Error { get; private set; }

            public void SetHeader(string name, string value)
            {
                // A repeated name keeps the last value.
                headers[name] = value;
            }

            public IEnumerator Send()
            {
                // Clears the previous outcome so that a resent request starts fresh.
                response = null;
                Error = null;
                // Example: Timeout 5000 cancels the request after 5 seconds.
                cancellation = Timeout > 0 ? new CancellationTokenSource(Timeout) : new CancellationTokenSource();
                var task = SendAsync(cancellation.Token);

                // Polled once per frame, so completion is noticed at most one frame late.
                while (!task.IsCompleted)
                {
                    yield return null;
                }

                if (task.IsFaulted)
                {
                    // Unwraps the task's AggregateException to the underlying error.
                    var exception = task.Exception.GetBaseException();
                    Error = exception.Message;
                }
                else if (task.IsCanceled)
                {
                    // Any cancellation, including one from Dispose, is reported as timeout.
                    Error = "timeout";
                }
                else
                {
                    // Non-success status codes arrive here as a normal response, not as Error.
                    response = task.Result;
                }
            }

            private async Task<IHttpResponse> SendAsync(CancellationToken token)
            {
                using (var message = new HttpRequestMessage(method, url))
                {
                    if (body != null)
                    {
                        message.Content = new StringContent(body, Encoding.UTF8, contentType);
                    }

                    foreach (var header in headers)
                    {
                        message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }

                    // ConfigureAwait(false) lets the rest run off the main thread, and only plain
                    // data is built from here on.
                    using (var answer = await client.SendAsync(message, token).ConfigureAwait(false))
                    {
                        var text = await answer.Content.ReadAsStringAsync(token).ConfigureAwait(false);
                        // Message and content headers are grouped without regard to case, and
                        // repeated names are joined with commas. For example, two Set-Cookie
                        // values become one string.
                        var answerHeaders = answer.Headers.Concat(answer.Content.Headers)
                            .GroupBy(h => h.Key, StringComparer.OrdinalIgnoreCase)
                            .ToDictionary(g => g.Key, g => string.Join(",", g.SelectMany(h => h.Value)), StringComparer.OrdinalIgnoreCase);
                        return new HttpResponse((int)answer.StatusCode, text, answerHeaders);
                    }
                }
            }

            public IHttpResponse GetResponse()
            {
                return response;
            }

            public void Dispose()
            {
                // A second call does nothing because the source has been cleared.
                if (cancellation != null)
                {
                    cancellation.Cancel();
                    cancellation.Dispose();
                    cancellation = null;
                }
            }

            public override string ToString()
            {
                return method + " " + url;
            }
        }

        private class HttpResponse : IHttpResponse
        {
            private readonly Dictionary<string, string> headers;

            public HttpResponse(int statusCode, string text, Dictionary<string, string> headers)
            {
                StatusCode = statusCode;
                Text = text;
                this.headers = headers;
            }

            public int StatusCode { get; private set; }
            public string Text { get; private set; }

            public string GetHeader(string name)
            {
                string value;
                // The lookup ignores case because the map was built with a case-insensitive
                // comparer.
                return headers.TryGetValue(name, out value) ? value : null;
            }

            public override string ToString()
            {
                return StatusCode + " " + Text;
            }
        }
    }
}
