// The stand-in of the game server: one method per path, answering what the game's readers cast.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using static GameServer.Envelope;

namespace GameServer
{
    /// <summary>An answer {"cd":Cd,...}: 1 bad request, 3 not found, 4 unknown path.</summary>
    public class ServerError : Exception
    {
        public readonly int Cd;
        public ServerError(int cd, string message) : base(message) { Cd = cd; }
    }

    public class Routes
    {
        readonly Settings set;
        readonly GameState state;
        readonly MapFiles files;
        readonly long eventStart = GameState.Now();

        public Routes(Settings set, GameState state, MapFiles files) { this.set = set; this.state = state; this.files = files; }

        /// <summary>Answers path (after "/1/") for the request's inner JSON; raw is set instead for "map".</summary>
        public JsonObject Handle(string path, JsonObject q, out byte[] raw)
        {
            raw = null;
            switch (path)
            {
                case "id": return new JsonObject { ["id"] = state.NewUser().Id };             // SearchIdData: (string)id
                case "join":                                                                      // SearchNickData: (string)nick
                {
                    User u = NeedUser(q);
                    if (string.IsNullOrEmpty(u.Nick)) u.Nick = state.MakeNick();
                    return new JsonObject { ["nick"] = u.Nick };
                }
                case "nick":                                                                      // UpdateNickData: (int)up
                {
                    User u = NeedUser(q);
                    string nick = Str(q["nick"]);
                    if (string.IsNullOrWhiteSpace(nick)) throw new ServerError(1, "no nick");
                    u.Nick = nick;
                    return new JsonObject { ["up"] = 1 };
                }
                case "ver":                                                                       // VersionData: all (string)
                    return new JsonObject
                    {
                        ["ios"] = set.AppVersion, ["android"] = set.AppVersion,
                        ["map"] = Math.Max(files.StageCount(), 1).ToString(),
                        ["mode"] = set.Mode, ["spd"] = set.Spd ? "Y" : "N",
                    };
                case "mail/count": return new JsonObject { ["cnt"] = LiveMails(NeedUser(q)) };  // NetMailCountData: (int)cnt
                case "mail/list":                                                                 // NetMailListData: mail as Dictionary[]
                {
                    User u = NeedUser(q);
                    LiveMails(u);
                    var arr = new JsonArray();
                    foreach (Mail m in u.Mails)
                        arr.Add(new JsonObject { ["seq"] = m.Seq, ["type"] = m.Type, ["cnt"] = m.Cnt, ["exp_time"] = m.ExpTime.ToString() });
                    return new JsonObject { ["mail"] = arr, ["cnt"] = u.Mails.Count };
                }
                case "mail":                                                                      // NetMailData: up "1" = received
                {
                    User u = NeedUser(q);
                    int seq = Int(q["seq"], -1);
                    Mail m = u.Mails.FirstOrDefault(x => x.Seq == seq);
                    if (m == null) return new JsonObject { ["up"] = 0, ["seq"] = seq };
                    u.Mails.Remove(m);
                    return new JsonObject { ["up"] = 1, ["seq"] = m.Seq, ["type"] = m.Type, ["cnt"] = m.Cnt };
                }
                case "mail/add":                                                                  // MenuController.RequestMailAdd; its answer has no reader
                {
                    User u = NeedUser(q);
                    Mail m = state.AddMail(u, Int(q["type"], 0), Math.Max(1, Int(q["cnt"], 1)), Math.Max(1, Int(q["days"], 7)));
                    return new JsonObject { ["up"] = 1, ["seq"] = m.Seq };
                }
                case "ranks/lvl":                                                                 // SearchStageRankData
                {
                    User u = NeedUser(q);
                    return StageRanks(u, Mode(q), Int(q["lvl"], 0));
                }
                case "lvl":                                                                       // SearchStageRankData (+ up)
                {
                    User u = NeedUser(q);
                    int lvl = Int(q["lvl"], 0);
                    if (lvl < 1) throw new ServerError(1, "no lvl");
                    bool up = state.SubmitStage(u, Mode(q), lvl, Int(q["scr"], 0));
                    JsonObject ans = StageRanks(u, Mode(q), lvl);
                    ans["up"] = up ? 1 : 0;
                    return ans;
                }
                case "gem/use":                                                                   // no reader (target null)
                {
                    NeedUser(q);
                    return new JsonObject { ["up"] = 1 };
                }
                case "mapinfo":                                                                   // MapInfoData: (string)info
                {
                    string name = StageName(q);
                    string line = files.InfoLine(name) ?? throw new ServerError(3, "no map info " + name);
                    return new JsonObject { ["info"] = line };
                }
                case "map":                                                                       // csNetRequest.WaitForRequestMap: www.bytes
                {
                    string name = StageName(q);
                    string no = Str(q["no"]);
                    if (!string.IsNullOrEmpty(no) && no != "0") name += "_" + Int(q["no"], 0);
                    string p = files.Find("MapData", name) ?? throw new ServerError(3, "no map data " + name);
                    raw = File.ReadAllBytes(p);
                    return null;
                }
                case "spd/rs":                                                                    // GameResultSuccessPopup2: any success
                {
                    User u = NeedUser(q);
                    return new JsonObject { ["up"] = state.SubmitHalloween(u, Int(q["scr"], 0)) ? 1 : 0 };
                }
                case "spd/info":                                                                  // HalloweenMenuController: (int)ws, (int)es (below 0 once ended), (string)info, (string[])map
                {
                    string[] ids = SpdMaps();
                    long now = GameState.Now();
                    long end = eventStart + (long)(set.SpdDays * 86400);
                    var maps = new JsonArray();
                    foreach (string id in ids) maps.Add(id);
                    return new JsonObject
                    {
                        ["ws"] = (int)Math.Max(0, now - eventStart), ["es"] = (int)(end - now),
                        ["info"] = SpdInfo(ids), ["map"] = maps,
                    };
                }
                case "spd/rnk":                                                                   // NetHalloweenRankData, HalloweenRankPopup/ListItem
                {
                    User u = NeedUser(q);
                    return RankAnswer(u, state.HalloweenRanks(), 10);
                }
                case "spd/rwd":                                                                   // HalloweenRankRwdPopup/ListItem: (string)rnk, (int)itm, (string)cnt
                {
                    var rwd = new JsonArray();
                    foreach (var (rnk, itm, cnt) in new[] { ("1", 1, "50"), ("2", 1, "30"), ("3", 1, "20"), ("4~10", 0, "10"), ("11~50", 2, "1000") })
                        rwd.Add(new JsonObject { ["rnk"] = rnk, ["itm"] = itm, ["cnt"] = cnt });
                    return new JsonObject { ["rwd"] = rwd };
                }
            }
            throw new ServerError(4, "unknown path " + path);
        }

        User NeedUser(JsonObject q)
        {
            string id = Str(q["id"]);
            if (string.IsNullOrEmpty(id)) throw new ServerError(1, "no id");
            User u = state.Find(id);
            if (u != null) return u;
            Console.WriteLine("  (adopting id " + id + " from an earlier run)");
            return state.AddUser(id);
        }

        static string Mode(JsonObject q) { return Str(q["mode"]) == "2" ? "2" : "1"; }

        static string StageName(JsonObject q)
        {
            int map = Int(q["map"], 0);
            if (map < 1 || map > 9999) throw new ServerError(1, "bad map");
            return string.Format("Map_{0:D4}", map);
        }

        int LiveMails(User u)
        {
            long now = GameState.Now();
            u.Mails.RemoveAll(m => m.ExpTime <= now);
            return u.Mails.Count;
        }

        JsonObject StageRanks(User u, string mode, int lvl)
        {
            if (lvl < 1) throw new ServerError(1, "no lvl");
            return RankAnswer(u, state.StageRanks(mode, lvl), 10);
        }

        /// <summary>{"me":{rnk:int (0 = unranked), nick, scr:string}, "ranks":[top rows, same shape]}.</summary>
        static JsonObject RankAnswer(User u, System.Collections.Generic.List<RankRow> rows, int top)
        {
            RankRow mine = rows.FirstOrDefault(r => r.Id == u.Id);
            var ranks = new JsonArray();
            foreach (RankRow r in rows.Take(top))
                ranks.Add(new JsonObject { ["rnk"] = r.Rnk, ["nick"] = r.Nick, ["scr"] = r.Scr.ToString() });
            return new JsonObject
            {
                ["me"] = new JsonObject { ["rnk"] = mine?.Rnk ?? 0, ["nick"] = u.Nick, ["scr"] = (mine?.Scr ?? 0).ToString() },
                ["ranks"] = ranks,
            };
        }

        /// <summary>The Halloween map ids: the Map_H* files found in MapData, else H001,H002.</summary>
        string[] SpdMaps()
        {
            string[] found = files.Names("MapData", "H[A-Za-z0-9]*").ToArray();
            return found.Length > 0 ? found : new[] { "H001", "H002" };
        }

        /// <summary>The map info line of the event: MapInfo/Map_&lt;first id&gt; if present, else a plain 120 s line;
        /// field 7 (MaxGameCnt) is the number of map ids, as GameController cycles MapIds by it.</summary>
        string SpdInfo(string[] ids)
        {
            string line = files.InfoLine("Map_" + ids[0]) ?? "1|0|0|1|120|0|0|1|0|0|0|0|36";
            string[] f = line.Split('|');
            if (f.Length >= 13) f[7] = ids.Length.ToString();
            return string.Join("|", f);
        }
    }
}
