/*
 * Serves HTTP on a loopback port picked by FreePort. The constructor starts a background loop that
 * accepts each request and hands it to its own Handle task. Handle records the request in Requests
 * before calling Answer, so a test can see what was sent even while a reply is delayed. Tests
 * replace Answer to choose the status, body, headers or delay per request, and Pump steps engine
 * frames while those replies travel. Dispose stops the listener, which ends the accept loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityStandIn;

namespace Game.Tests
{
    // A stand-in HTTP server on 127.0.0.1 for one test: records each request and answers with what the test sets.
    public sealed class TestServer : IDisposable
    {
        public class Recorded
        {
            public string Method, Path, Query, Body, ContentType;
            /// <summary>
            /// Header lookups in a recorded request ignore case.
            /// </summary>
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public class Reply
        {
            /// <summary>
            /// By default a reply is status 200 with the body "{}".
            /// </summary>
            public int Status = 200;
            public string Body = "{}";
            /// <summary>
            /// When set, these raw bytes are sent in place of Body.
            /// </summary>
            public byte[] Bytes;
            public int DelayMs;
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
        }

        readonly HttpListener listener = new HttpListener();
        public readonly ConcurrentQueue<Recorded> Requests = new ConcurrentQueue<Recorded>();
        /// <summary>
        /// Called on a worker thread for each request, after the request has been queued.
        /// </summary>
        public Func<Recorded, Reply> Answer = r => new Reply();
        public string Url { get; }

        public TestServer()
        {
            Url = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>
        /// Binding port 0 lets the operating system choose a free port. The port is read and the
        /// probe is released so HttpListener can take it.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // Once the listener is stopped, the pending accept throws and the loop returns
                // quietly.
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                // Each request runs on its own task, so a delayed reply does not hold up the next
                // accept.
                _ = Task.Run(() => Handle(context));
            }
        }

        async Task Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var recorded = new Recorded
            {
                Method = request.HttpMethod,
                Path = request.Url.AbsolutePath,
                Query = request.Url.Query,
                ContentType = request.ContentType,
                Body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd()
            };
            foreach (string name in request.Headers.AllKeys) recorded.Headers[name] = request.Headers[name];
            Requests.Enqueue(recorded);

            var reply = Answer(recorded);
            // The delay comes after the request is recorded, so the test can observe the request
            // before the reply arrives.
            if (reply.DelayMs > 0) await Task.Delay(reply.DelayMs);
            // Errors while writing the reply are swallowed, so a client that has gone away does
            // not fault the task.
            try
            {
                context.Response.StatusCode = reply.Status;
                foreach (var header in reply.Headers) context.Response.Headers[header.Key] = header.Value;
                // A null Body is sent as an empty body.
                var bytes = reply.Bytes ?? Encoding.UTF8.GetBytes(reply.Body ?? "");
                // The content type is always application/json.
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        // Steps the engine's frames until the condition holds, waiting real time for the network.
        public static void Pump(Func<bool> condition, int timeoutMs = 10000)
        {
            // The deadline is checked only between frames. Sleep(1) gives real time to the network
            // threads that answer on the background.
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline) throw new TimeoutException("condition not reached");
                Engine.Step();
                Thread.Sleep(1);
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
