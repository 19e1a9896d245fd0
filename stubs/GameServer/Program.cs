// Stand-in for the game's HTTP server (see README): the HTTP side, the routes and the access-token check.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;

namespace GameServer
{
    public class Request
    {
        public string Method;
        public string[] Segments;
        public NameValueCollection Query;
        public string Body;
        public string Token;
        public Dictionary<string, string> Args = new Dictionary<string, string>();
        public User User;

        public JsonNode Json
        {
            get
            {
                try { return string.IsNullOrWhiteSpace(Body) ? new JsonObject() : JsonNode.Parse(Body) ?? new JsonObject(); }
                catch (Exception) { throw new Reply(400, "bad_json", "The body is not JSON"); }
            }
        }

        public string this[string arg] => Args[arg];
    }

    public class Reply : Exception
    {
        public readonly int Status;
        public readonly JsonNode Body;
        public readonly byte[] Bytes;

        public Reply(JsonNode body) : this(200, body) { }

        public Reply(int status, JsonNode body)
        {
            Status = status;
            Body = body ?? new JsonObject();
        }

        public Reply(int status, string error, string message) : this(status, new JsonObject { ["error"] = error, ["message"] = message }) { }

        public Reply(byte[] bytes)
        {
            Status = 200;
            Bytes = bytes;
        }
    }

    public static class Program
    {
        public const string ApiPrefix = "api";
        public const string PlatformPrefix = "platform";

        class Route
        {
            public string Method;
            public string[] Template;
            public Func<Request, Reply> Handle;
        }

        static readonly List<Route> Routes = new List<Route>();
        static readonly JsonSerializerOptions Output = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Map(string method, string template, Func<Request, Reply> handle)
        {
            Routes.Add(new Route { Method = method, Template = template.Split('/'), Handle = handle });
        }

        public static void Main(string[] args)
        {
            // Positional: the port, then the state file; "<feature>=on|off" anywhere after the port switches a seed feature.
            var switches = args.Where(a => a.Contains('=')).Select(a => a.Split('=')).ToArray();
            args = args.Where(a => !a.Contains('=')).ToArray();
            var port = args.Length > 0 ? int.Parse(args[0]) : 5170;
            var baseUrl = "http://127.0.0.1:" + port;
            var seedText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")).Replace("{base}", baseUrl);
            var seed = JsonNode.Parse(seedText).AsObject();
            foreach (var option in switches)
            {
                var feature = seed["features"].AsArray().FirstOrDefault(f => (string)f["name"] == option[0]);
                if (feature == null) Console.WriteLine("No feature {0} in the seed", option[0]);
                else feature["active"] = option[1] == "on";
            }
            var game = new Game(seed);
            game.MapRoutes();
            var statePath = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "state.json");
            game.Load(statePath);

            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            Console.WriteLine("Game server stand-in: game API {0}/{1}/, platform {0}/{2}, users kept in {3}", baseUrl, ApiPrefix, PlatformPrefix, statePath);
            while (true)
            {
                var context = listener.GetContext();
                try { Answer(context); }
                catch (Exception e) { Console.WriteLine("Error answering {0}: {1}", context.Request.Url, e.Message); }
            }
        }

        static void Answer(HttpListenerContext context)
        {
            var http = context.Request;
            string body;
            using (var reader = new StreamReader(http.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var request = new Request
            {
                Method = http.HttpMethod,
                Segments = http.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray(),
                Query = HttpUtility.ParseQueryString(http.Url.Query),
                Body = body,
                Token = http.Headers["Weldaza-Access-Token"]
            };

            Reply reply;
            try { reply = Dispatch(request); }
            catch (Reply thrown) { reply = thrown; }
            catch (Exception e) { reply = new Reply(500, "internal", e.Message); }
            if (request.Method != "GET") Game.Save();

            var response = context.Response;
            response.StatusCode = reply.Status;
            response.AddHeader("Weldaza-Server-Time", Game.Now().ToString());
            byte[] bytes;
            if (reply.Bytes != null)
            {
                response.ContentType = "image/png";
                bytes = reply.Bytes;
            }
            else
            {
                response.ContentType = "application/json";
                bytes = Encoding.UTF8.GetBytes(reply.Body.ToJsonString(Output));
            }
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
            Console.WriteLine("{0} {1} -> {2}", http.HttpMethod, http.Url.PathAndQuery, reply.Status);
        }

        static Reply Dispatch(Request request)
        {
            var pathFound = false;
            foreach (var route in Routes)
            {
                if (!Matches(route.Template, request)) continue;
                pathFound = true;
                if (route.Method != request.Method) continue;
                string userId;
                if (request.Args.TryGetValue("userId", out userId) && route.Template[0] == ApiPrefix)
                {
                    request.User = Game.FindUser(userId);
                    if (request.User == null || request.Token != request.User.Token)
                        return new Reply(401, "unauthorized", "Weldaza-Access-Token does not match user " + userId);
                }
                return route.Handle(request);
            }
            return pathFound
                ? new Reply(405, "method_not_allowed", request.Method + " not answered here")
                : new Reply(404, "not_found", "No such path: /" + string.Join("/", request.Segments));
        }

        static bool Matches(string[] template, Request request)
        {
            if (template.Length != request.Segments.Length) return false;
            request.Args.Clear();
            for (var i = 0; i < template.Length; i++)
            {
                if (template[i].StartsWith("{")) request.Args[template[i].Trim('{', '}')] = request.Segments[i];
                else if (template[i] != request.Segments[i]) return false;
            }
            return true;
        }
    }
}
