// Stand-in of the content server and the handwriting recognition service: answers from files under data/, keyed by the request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace StandInServer
{
    // Routes as Util and the scripts post them (JSON bodies); "{base}" in data becomes BaseUrl. userRead, addFriend and reporterror
    // append JSON lines to userread.jsonl, friends.jsonl, reporterror.jsonl in StateDir (a new temp folder).
    public sealed class ContentServer : IDisposable
    {
        static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly Dictionary<string, string> Types = new Dictionary<string, string> {
            [".png"] = "image/png", [".mp4"] = "video/mp4", [".wav"] = "audio/wav", [".html"] = "text/html; charset=utf-8" };
        readonly string data;
        readonly int port;
        readonly JsonNode settings;
        readonly object gate = new object();
        HttpListener listener;

        public string BaseUrl { get; private set; }
        public string StateDir { get; }
        /// <summary>Text the recognition route answers with; from settings.json recognition.text. Empty: nothing recognized (an empty block).</summary>
        public string RecognitionText { get; set; }
        public string RecognitionUrl => BaseUrl + RecognitionPath;
        string RecognitionPath => (string)settings["recognition"]["path"];

        public ContentServer(string dataDir = null, int port = 0)
        {
            data = Path.GetFullPath(dataDir ?? Path.Combine(AppContext.BaseDirectory, "data"));
            this.port = port;
            settings = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "settings.json")));
            RecognitionText = (string)settings["recognition"]["text"];
            StateDir = Path.Combine(Path.GetTempPath(), "standin-server-" + Guid.NewGuid().ToString("N"));
        }

        public void Start()
        {
            int p = port;
            if (p == 0)
            {
                var t = new TcpListener(IPAddress.Loopback, 0);
                t.Start();
                p = ((IPEndPoint)t.LocalEndpoint).Port;
                t.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + p;
            Directory.CreateDirectory(StateDir);
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            Task.Run(Loop);
        }

        public void Dispose()
        {
            listener?.Close();
            try { Directory.Delete(StateDir, true); } catch (IOException) { }
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try { c = await listener.GetContextAsync(); } catch (Exception) { return; }
                _ = Task.Run(() => Handle(c));
            }
        }

        void Handle(HttpListenerContext c)
        {
            string path = c.Request.Url.AbsolutePath;
            try
            {
                if (path.StartsWith("/files/")) { ServeFile(c, Uri.UnescapeDataString(path.Substring(7))); return; }
                string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                if (path == "/server/isGood") { Send(c, 200, "text/plain", "1"); return; }
                JsonNode reply = path == RecognitionPath ? Recognize(c.Request, body)
                    : path.StartsWith("/show/app/scan/") ? Route(path.Substring(15), JsonNode.Parse(body).AsObject()) : null;
                if (reply == null) Send(c, 404, "text/plain", "not found");
                else Send(c, 200, "application/json; charset=utf-8", reply.ToJsonString(Opts));
            }
            catch (Exception e) { Send(c, 500, "text/plain", e.Message); }
        }

        static void Send(HttpListenerContext c, int code, string type, object body)
        {
            byte[] b = body as byte[] ?? Encoding.UTF8.GetBytes((string)body);
            c.Response.StatusCode = code;
            c.Response.ContentType = type;
            c.Response.ContentLength64 = b.Length;
            c.Response.OutputStream.Write(b, 0, b.Length);
            c.Response.Close();
        }

        void ServeFile(HttpListenerContext c, string rel)
        {
            string root = Path.Combine(data, "files") + Path.DirectorySeparatorChar;
            string p = Path.GetFullPath(Path.Combine(root, rel));
            if (!p.StartsWith(root) || !File.Exists(p)) { Send(c, 404, "text/plain", "not found"); return; }
            Send(c, 200, Types.TryGetValue(Path.GetExtension(p).ToLowerInvariant(), out var t) ? t : "application/octet-stream", File.ReadAllBytes(p));
        }

        JsonNode Route(string name, JsonObject f)
        {
            string G(string k) => f[k] == null ? null : f[k].GetValueKind() == JsonValueKind.String ? ((string)f[k] == "" ? null : (string)f[k]) : f[k].ToJsonString();
            switch (name)
            {
                case "getARData": return Answer(Wrap(Find(G("uid") ?? G("u"))), "no AR data for that uid");
                case "getARData4Common": return Answer(Wrap(Find(G("uid"))), "no common AR data");
                case "getARData4User": return Answer(Wrap(Load("users", G("useruid"))?["ARData"]), "no AR data for that user");
                case "getARData4UserUidFound": return Answer(Wrap(Found(G("useruid"))), "no user");
                case "getUserData":
                    var u = Load("users", G("useruid"));
                    return Answer(u == null ? null : new JsonObject { ["mcht"] = (string)u["mcht"] }, "no user");
                case "getMask": return Answer(Load("merchants", G("mcht")), "no merchant");
                case "getoid": return Answer(Load("oid", G("o")), "no such o");
                case "getsid": return Answer(Load("sid", G("s")), "no such s");
                case "userRead": return Append("userread.jsonl", f, G("ruid"));
                case "addFriend": return Append("friends.jsonl", f, G("f"));
                case "reporterror": return Append("reporterror.jsonl", f, G("data"));
                case "userAction":
                    string ruid = G("ruid");
                    return Answer(Safe(ruid) ? Load(Path.Combine("useraction", ruid), G("assetbundlename") ?? G("assetbunleName")) : null, "no slots for that ruid and bundle");
                default: return null;
            }
        }

        static JsonNode Answer(JsonNode d, string fail) => new JsonObject { ["state"] = d == null ? "fail" : "ok", ["message"] = d == null ? fail : "", ["data"] = d };

        static JsonNode Wrap(JsonNode ardata) => ardata == null ? null : new JsonObject { ["ARData"] = ardata.DeepClone() };

        static bool Safe(string key) => key != null && Regex.IsMatch(key, @"^\w[\w.-]*$");

        JsonNode Load(string dir, string key) =>
            Safe(key) && File.Exists(Path.Combine(data, dir, key + ".json")) ? Parse(Path.Combine(data, dir, key + ".json")) : null;

        JsonNode Parse(string file) => JsonNode.Parse(File.ReadAllText(file).Replace("{base}", BaseUrl));

        // AR data stored for that uid, else the one marker with that rimage.uid from any stored AR data.
        JsonNode Find(string uid)
        {
            var whole = Load("ardata", uid);
            if (whole != null || uid == null) return whole;
            var sources = Directory.GetFiles(Path.Combine(data, "ardata"), "*.json").Select(Parse)
                .Concat(Directory.GetFiles(Path.Combine(data, "users"), "*.json").Select(p => Parse(p)["ARData"]));
            foreach (var src in sources.Where(s => s?["ar"] != null))
                foreach (var ar in src["ar"].AsArray())
                    if ((string)ar["rimage"]["uid"] == uid)
                        return new JsonObject { ["ar"] = new JsonArray(ar.DeepClone()), ["server"] = src["server"]?.DeepClone() };
            return null;
        }

        // Markers the user has read: the user file's "read" list plus the reads recorded by userRead.
        JsonNode Found(string useruid)
        {
            if (useruid == null) return null;
            var reads = (Load("users", useruid)?["read"]?.AsArray().Select(n => (string)n) ?? Enumerable.Empty<string>())
                .Concat(Lines("userread.jsonl").Where(l => (string)l["useruid"] == useruid).Select(l => (string)l["ruid"]));
            var ar = new JsonArray();
            JsonNode server = null;
            var seen = new HashSet<string>();
            foreach (var d in reads.Distinct().Select(Find).Where(d => d != null))
            {
                server ??= d["server"]?.DeepClone();
                foreach (var a in d["ar"].AsArray())
                    if (seen.Add((string)a["rimage"]["uid"])) ar.Add(a.DeepClone());
            }
            return new JsonObject { ["ar"] = ar, ["server"] = server };
        }

        IEnumerable<JsonNode> Lines(string file)
        {
            string p = Path.Combine(StateDir, file);
            lock (gate) return File.Exists(p) ? File.ReadAllLines(p).Select(l => JsonNode.Parse(l)).ToList() : new List<JsonNode>();
        }

        JsonNode Append(string file, JsonObject f, string required)
        {
            if (required == null) return Answer(null, "missing field");
            string line = f.ToJsonString(Opts);
            lock (gate) File.AppendAllText(Path.Combine(StateDir, file), line + "\n");
            return Answer(new JsonObject(), "");
        }

        // Checks X-Appid and X-CheckSum = md5(apiKey + X-CurTime + X-Param) and that the form field image is a base64 PNG or JPG.
        JsonNode Recognize(HttpListenerRequest r, string body)
        {
            var s = settings["recognition"];
            string H(string k) => r.Headers[k] ?? "";
            string sum = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes((string)s["apiKey"] + H("X-CurTime") + H("X-Param")))).ToLowerInvariant();
            if (H("X-Appid") != (string)s["appId"] || H("X-CheckSum") != sum) return Ocr("1", "illegal checksum", null);
            byte[] img = null;
            try { img = Convert.FromBase64String(HttpUtility.ParseQueryString(body)["image"] ?? ""); } catch (FormatException) { }
            bool ok = img != null && img.Length > 8 && (img.Take(4).SequenceEqual(new byte[] { 0x89, 0x50, 0x4E, 0x47 }) || img.Take(3).SequenceEqual(new byte[] { 0xFF, 0xD8, 0xFF }));
            if (!ok) return Ocr("2", "illegal image", null);
            if (string.IsNullOrEmpty(RecognitionText)) return Ocr("0", "success", new JsonArray());
            var word = new JsonObject { ["word"] = new JsonArray(new JsonObject { ["content"] = RecognitionText }) };
            return Ocr("0", "success", new JsonArray(new JsonObject { ["type"] = "text", ["line"] = new JsonArray(word) }));
        }

        // a refusal carries an empty data field
        static JsonNode Ocr(string code, string desc, JsonArray block) =>
            new JsonObject { ["code"] = code, ["desc"] = desc, ["data"] = block == null ? (JsonNode)"" : new JsonObject { ["block"] = block } };
    }
}
