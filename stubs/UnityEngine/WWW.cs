// Part of the Unity stand-in: WWW (HttpClient on a background task, host mapping from PLAYER_HOSTS) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>GET without a body, POST with one. PLAYER_HOSTS="host=ip:port,..." rewrites a listed host to http://ip:port
    /// (same path and query). "file://" reads the file. Requests time out after 10 s. Each frame waits for open requests
    /// before running coroutines, so an answer is seen in the next frame.</summary>
    public class WWW : CustomYieldInstruction
    {
        /// <summary>
        /// Unity's WWW sets no timeout of its own. Here every request shares one client, and after
        /// 10 s the TaskCanceledException is turned into the error "Request timeout".
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly List<Task> s_Pending = new List<Task>();

        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        readonly Task m_Task;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data ?? new byte[0], form?.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var hdrs = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
            // A local file is read on the background task too, as Unity does: it is not ready when the constructor returns.
            m_Task = Task.Run(() => Run(url, postData, hdrs));
            lock (s_Pending) s_Pending.Add(m_Task);
        }

        internal static void WaitForPending()
        {
            Task[] tasks;
            lock (s_Pending) { s_Pending.RemoveAll(t => t.IsCompleted); tasks = s_Pending.ToArray(); }
            if (tasks.Length > 0) { try { Task.WaitAll(tasks, TimeSpan.FromSeconds(12)); } catch { } }
        }

        internal static string MapUrl(string url)
        {
            string hosts = Environment.GetEnvironmentVariable("PLAYER_HOSTS");
            if (string.IsNullOrWhiteSpace(hosts) || !Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri.IsFile) return url;
            foreach (var entry in hosts.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0) continue;
                string host = entry.Substring(0, eq).Trim(), target = entry.Substring(eq + 1).Trim();
                if (!string.Equals(host, uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
                return "http://" + target + uri.PathAndQuery;
            }
            return url;
        }

        async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = url.Substring("file://".Length);
                    if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
                    else m_Error = "Couldn't open file " + path;
                    return;
                }
                var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, MapUrl(url));
                if (postData != null) req.Content = new ByteArrayContent(postData);
                foreach (var kv in headers)
                {
                    if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase) || kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        if (req.Content == null) req.Content = new ByteArrayContent(new byte[0]);
                        req.Content.Headers.Remove(kv.Key);
                        req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                    else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                }
                using (var resp = await s_Client.SendAsync(req).ConfigureAwait(false))
                {
                    m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (TaskCanceledException) { m_Error = "Request timeout"; }
            catch (Exception e) { m_Error = e.InnerException?.Message ?? e.Message; }
            finally { m_Done = true; }
        }

        public override bool keepWaiting => !m_Done;
        public bool isDone => m_Done;
        public string error => m_Done ? m_Error : null;
        public byte[] bytes => m_Done ? m_Bytes : new byte[0];
        public string text
        {
            get
            {
                if (!m_Done) return "";
                var b = m_Bytes;
                if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
                return Encoding.UTF8.GetString(b);
            }
        }
    }

    /// <summary>Url-encoded fields, or multipart/form-data once binary data is added. headers is a new Dictionary each time.</summary>
    public class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> m_Parts = new List<(string, byte[], string, string)>();
        bool m_Multipart;
        readonly string m_Boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);

        public void AddField(string fieldName, string value) => m_Parts.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Multipart = true;
            m_Parts.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var h = new Dictionary<string, string>();
                h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                if (!m_Multipart)
                {
                    string s = string.Join("&", m_Parts.Select(p => Uri.EscapeDataString(p.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(p.data))));
                    return Encoding.UTF8.GetBytes(s);
                }
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var p in m_Parts)
                {
                    W("--" + m_Boundary + "\r\n");
                    if (p.fileName == null) W("Content-Disposition: form-data; name=\"" + p.name + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                    else W("Content-Disposition: form-data; name=\"" + p.name + "\"; filename=\"" + p.fileName + "\"\r\nContent-Type: " + p.mime + "\r\n\r\n");
                    ms.Write(p.data, 0, p.data.Length);
                    W("\r\n");
                }
                W("--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}
