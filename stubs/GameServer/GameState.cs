// The stand-in of the game server: what it remembers in memory (users, nicks, scores, ranks, mail, Halloween scores).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public class User
    {
        public string Id;
        public string Nick = string.Empty;
        public readonly List<Mail> Mails = new List<Mail>();
    }

    public class Mail
    {
        public int Seq;
        public int Type;   // MailType value (0 Heart, 1 Dia, 2 Coin, 3 Easy, 4 Glass, 5 Hammer, 6 Tornado, 7 Finger, 8 Hint), 80 stars
        public int Cnt;
        public long ExpTime; // unix seconds
    }

    /// <summary>One ranked row: rank from 1, nick, best score.</summary>
    public class RankRow
    {
        public int Rnk;
        public string Nick;
        public int Scr;
        public string Id;
    }

    public class GameState
    {
        readonly Dictionary<string, User> users = new Dictionary<string, User>();
        // "mode:lvl" -> user id -> best score; mode "1" story, "2" cave.
        readonly Dictionary<string, Dictionary<string, int>> stageScores = new Dictionary<string, Dictionary<string, int>>();
        readonly Dictionary<string, int> halloweenScores = new Dictionary<string, int>();
        readonly Random random = new Random();
        int nextSeq = 1;
        const int rivals = 3;

        public static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        public User NewUser()
        {
            string id;
            do id = Guid.NewGuid().ToString("N").Substring(0, 16); while (users.ContainsKey(id));
            return AddUser(id);
        }

        /// <summary>Registers an id (new, or one the game kept from an earlier run of this server) with its welcome presents.</summary>
        public User AddUser(string id)
        {
            var u = new User { Id = id };
            users[id] = u;
            AddMail(u, 0, 5, 7);   // 5 hearts
            AddMail(u, 1, 10, 7);  // 10 gems
            return u;
        }

        public User Find(string id)
        {
            return id != null && users.TryGetValue(id, out User u) ? u : null;
        }

        public string MakeNick()
        {
            for (int tries = 0; ; tries++)
            {
                string nick = "Player" + random.Next(1000, 10000);
                if (tries > 50 || !users.Values.Any(u => u.Nick == nick)) return nick;
            }
        }

        public Mail AddMail(User u, int type, int cnt, int days)
        {
            var m = new Mail { Seq = nextSeq++, Type = type, Cnt = cnt, ExpTime = Now() + days * 86400L };
            u.Mails.Add(m);
            return m;
        }

        /// <summary>Keeps the best score; true when it went up.</summary>
        public bool SubmitStage(User u, string mode, int lvl, int scr)
        {
            string key = mode + ":" + lvl;
            if (!stageScores.TryGetValue(key, out var table)) stageScores[key] = table = new Dictionary<string, int>();
            if (table.TryGetValue(u.Id, out int old) && old >= scr) return false;
            table[u.Id] = scr;
            return true;
        }

        public bool SubmitHalloween(User u, int scr)
        {
            if (halloweenScores.TryGetValue(u.Id, out int old) && old >= scr) return false;
            halloweenScores[u.Id] = scr;
            return true;
        }

        public List<RankRow> StageRanks(string mode, int lvl)
        {
            stageScores.TryGetValue(mode + ":" + lvl, out var table);
            // Seeded rivals so a fresh stage still lists a few rows.
            var extra = Enumerable.Range(1, rivals).Select(k => ("rival" + k, "Rival" + k, (rivals + 1 - k) * 400 + lvl * 37));
            return Rank(table, extra);
        }

        public List<RankRow> HalloweenRanks()
        {
            var extra = Enumerable.Range(1, rivals).Select(k => ("rival" + k, "Ghost" + k, (rivals + 1 - k) * 1500));
            return Rank(halloweenScores, extra);
        }

        List<RankRow> Rank(Dictionary<string, int> table, IEnumerable<(string id, string nick, int scr)> extra)
        {
            var rows = new List<(string id, string nick, int scr)>(extra);
            if (table != null)
                foreach (var kv in table)
                    rows.Add((kv.Key, users.TryGetValue(kv.Key, out User u) ? u.Nick : kv.Key, kv.Value));
            rows.Sort((a, b) => b.scr != a.scr ? b.scr.CompareTo(a.scr) : string.CompareOrdinal(a.id, b.id));
            var result = new List<RankRow>();
            for (int i = 0; i < rows.Count; i++)
                result.Add(new RankRow { Rnk = i + 1, Nick = rows[i].nick, Scr = rows[i].scr, Id = rows[i].id });
            return result;
        }
    }
}
