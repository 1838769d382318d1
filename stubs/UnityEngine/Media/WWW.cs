// Stand-in of the Unity engine: WWW, a real HTTP GET/POST (one shared HttpClient) or file:// read running in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        volatile bool done;
        long got, total;
        byte[] data;
        string err;
        AssetBundle bundle;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Fetch(postData, headers));
        }

        /// <summary>
        /// The hash and crc are ignored and nothing is cached, so each call starts a fresh
        /// download; Unity instead keeps downloaded bundles in its cache and reuses them for the
        /// same hash.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc = 0) { return new WWW(url); }

        async Task Fetch(byte[] post, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string p = LocalPath(url);
                    if (!File.Exists(p)) { err = "Couldn't open file " + p; return; }
                    data = File.ReadAllBytes(p);
                    total = got = data.Length;
                    return;
                }
                var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (post != null)
                {
                    req.Content = new ByteArrayContent(post);
                    req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (var kv in headers)
                        if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(kv.Key);
                            req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                        }
                using (HttpResponseMessage res = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cts.Token))
                {
                    total = res.Content.Headers.ContentLength ?? 0;
                    var ms = new MemoryStream();
                    using (Stream s = await res.Content.ReadAsStreamAsync(cts.Token))
                    {
                        byte[] buf = new byte[65536];
                        int n;
                        while ((n = await s.ReadAsync(buf, 0, buf.Length, cts.Token)) > 0) { ms.Write(buf, 0, n); Interlocked.Add(ref got, n); }
                    }
                    data = ms.ToArray();
                    if ((int)res.StatusCode >= 400) err = (int)res.StatusCode + " " + res.ReasonPhrase;
                }
            }
            catch (Exception e) { err = e.Message; }
            finally { done = true; }
        }

        static string LocalPath(string u)
        {
            string p = u.Substring("file://".Length);
            if (p.Length > 2 && p[0] == '/' && p[2] == ':') p = p.Substring(1);
            while (p.StartsWith("//")) p = p.Substring(1);
            return p;
        }

        public string url { get; private set; }
        public override bool keepWaiting { get { return !done; } }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : total > 0 ? (float)Interlocked.Read(ref got) / total : 0f; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? data ?? new byte[0] : new byte[0]; } }
        public string text { get { return new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd(); } }

        // Each read decodes a new texture.
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        /// <summary>
        /// The clip is built from the url alone, and the downloaded bytes are never read; Unity
        /// instead makes the clip from the data the request fetched.
        /// </summary>
        public AudioClip GetAudioClip() { return new AudioClip(url); }
        public AssetBundle assetBundle { get { return bundle ??= done && data != null ? AssetBundle.Parse(data, url) : null; } }

        public void Dispose() { cts.Cancel(); data = null; }

        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest { } // the scripts only name the namespace
}
