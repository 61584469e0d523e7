// The stand-in of the game server: settings, the HttpListener loop, and the test map host.
//
// Settings (command-line "--name value", else default):
//   --port N            7003
//   --mode test|real    real   ("ver" mode; "test" shows the title's test button)
//   --spd on|off        on     ("ver" spd "Y"/"N": GameDataManager.HalloweenModeYN)
//   --spd-days D        7      (the event runs from server start for D days; below 0: ended)
//   --app-version V     1.0.0  ("ver" ios/android; the game compares it part by part with
//                              Application.version and offers an update when larger)
//   --data DIR          stubs/GameServer/Data (found next to GameServer.csproj)
//   --resources DIR     the repository's Resources/ (found walking up)
// "ver" map is the highest Map_NNNN found in MapInfo (1 if none); the game uses at least
// GameDefine.MAX_STAGE_CNT (19) anyway. spd/info names the Map_H* maps in MapData, else H001,H002,
// with the info line of MapInfo/Map_<first>, else a plain 120 s line. Every rank list holds 3 seeded
// rivals; an unknown id is adopted (the game keeps its id between runs while this server forgets).
// Map files are looked up in the data folder first, then Resources: MapInfo/Map_NNNN[.txt],
// MapData/Map_NNNN[_sub][.bytes]. Paths: POST/GET /1/<path>; GET /.../Map_NNNN.txt|.bytes (test host).
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServer
{
    public class Settings
    {
        public int Port = 7003;
        public string Mode = "real";
        public bool Spd = true;
        public double SpdDays = 7;
        public string AppVersion = "1.0.0";
        public string DataDir, ResourcesDir;

        public static Settings Read(string[] args)
        {
            var s = new Settings();
            string Get(string name)
            {
                int i = Array.IndexOf(args, "--" + name);
                if (i >= 0 && i + 1 < args.Length) return args[i + 1];
                return null;
            }
            string v;
            if ((v = Get("port")) != null) s.Port = int.Parse(v);
            if ((v = Get("mode")) != null) s.Mode = v;
            if ((v = Get("spd")) != null) s.Spd = v == "on" || v == "Y" || v == "1" || v == "true";
            if ((v = Get("spd-days")) != null) s.SpdDays = double.Parse(v, CultureInfo.InvariantCulture);
            if ((v = Get("app-version")) != null) s.AppVersion = v;
            if ((v = Get("data")) != null) s.DataDir = v;
            if ((v = Get("resources")) != null) s.ResourcesDir = v;
            return s;
        }
    }

    public static class Program
    {
        static readonly Regex TestHostFile = new Regex(@"/(Map_[A-Za-z0-9_]+)\.(txt|bytes)$");

        public static int Main(string[] args)
        {
            Settings set = Settings.Read(args);
            var files = new MapFiles(set.DataDir, set.ResourcesDir);
            var routes = new Routes(set, new GameState(), files);

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{set.Port}/");
            listener.Prefixes.Add($"http://localhost:{set.Port}/");
            try { listener.Start(); }
            catch (HttpListenerException e)
            {
                Console.Error.WriteLine("GameServer cannot listen on port " + set.Port + ": " + e.Message);
                return 1;
            }
            Console.WriteLine("GameServer map folders: " + string.Join(", ", files.Roots));
            Console.WriteLine($"GameServer listening on http://127.0.0.1:{set.Port}/");
            Console.Out.Flush();

            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try { Serve(ctx, routes, files); }
                catch (Exception e) { Console.Error.WriteLine("GameServer error: " + e); }
                finally { try { ctx.Response.Close(); } catch (Exception) { } }
            }
        }

        static void Serve(HttpListenerContext ctx, Routes routes, MapFiles files)
        {
            string urlPath = ctx.Request.Url.AbsolutePath;
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();

            if (!urlPath.StartsWith("/1/"))
            {
                // The test map host (TestMenuServerController): .../m/master/Map_NNNN.txt and .bytes.
                Match m = TestHostFile.Match(urlPath);
                string p = m.Success ? files.Find(m.Groups[2].Value == "txt" ? "MapInfo" : "MapData", m.Groups[1].Value) : null;
                Console.WriteLine($"{ctx.Request.HttpMethod} {urlPath} -> {(p == null ? "404" : p)}");
                if (p == null) { Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found")); return; }
                byte[] bytes = File.ReadAllBytes(p);
                if (m.Groups[2].Value == "txt") bytes = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(bytes).Trim());
                Send(ctx, 200, m.Groups[2].Value == "txt" ? "text/plain" : "application/octet-stream", bytes);
                return;
            }

            string path = urlPath.Substring(3).Trim('/');
            JsonObject q = Envelope.Open(body, out bool encrypted);
            string answer;
            try
            {
                if (q == null) throw new ServerError(1, "unreadable body");
                JsonObject data = routes.Handle(path, q, out byte[] raw);
                if (raw != null)
                {
                    Console.WriteLine($"{ctx.Request.HttpMethod} /1/{path} {Envelope.Text(q)} -> {raw.Length} bytes");
                    Send(ctx, 200, "application/octet-stream", raw);
                    return;
                }
                answer = Envelope.Seal(data, encrypted);
                Console.WriteLine($"{ctx.Request.HttpMethod} /1/{path} {Envelope.Text(q)} -> {Envelope.Text(data)}{(encrypted ? " (enc)" : "")}");
            }
            catch (ServerError e)
            {
                // The raw map download reads only www.bytes, so its failures are an HTTP error (WWW error) instead.
                if (path == "map") { Console.WriteLine($"{ctx.Request.HttpMethod} /1/map -> 404 {e.Message}"); Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes(e.Message)); return; }
                answer = Envelope.Error(e.Cd, e.Message);
                Console.WriteLine($"{ctx.Request.HttpMethod} /1/{path} {Envelope.Text(q)} -> cd {e.Cd} {e.Message}");
            }
            Send(ctx, 200, "application/json", Encoding.UTF8.GetBytes(answer));
        }

        static void Send(HttpListenerContext ctx, int status, string type, byte[] bytes)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
