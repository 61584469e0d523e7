// The stand-in of the game server: finds the map files it serves (own Data folder first, then Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace GameServer
{
    /// <summary>Each root holds MapInfo/Map_NNNN[.txt] and MapData/Map_NNNN[_sub][.bytes], as Resources/ does.</summary>
    public class MapFiles
    {
        public readonly List<string> Roots = new List<string>();
        static readonly string[] Exts = { "", ".txt", ".bytes" };

        public MapFiles(string dataDir, string resourcesDir)
        {
            foreach (string d in new[] { dataDir ?? FindUp("GameServer.csproj", "Data"), resourcesDir ?? FindUp("Resources", null) })
                if (d != null && !Roots.Contains(Path.GetFullPath(d))) Roots.Add(Path.GetFullPath(d));
        }

        /// <summary>Walks up from the program folder and the current folder. With marker "GameServer.csproj" it
        /// returns that folder's Data; otherwise the first folder named marker (Resources/).</summary>
        static string FindUp(string marker, string sub)
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    if (sub != null && File.Exists(Path.Combine(dir.FullName, marker)))
                        return Path.Combine(dir.FullName, sub);
                    string cand = Path.Combine(dir.FullName, marker);
                    if (sub == null && Directory.Exists(cand)) return cand;
                }
            }
            return null;
        }

        /// <summary>First file named name (with no extension, .txt or .bytes) under folder of a root; null if none.</summary>
        public string Find(string folder, string name)
        {
            if (name.IndexOfAny(new[] { '/', '\\' }) >= 0 || name.Contains("..")) return null;
            foreach (string root in Roots)
                foreach (string ext in Exts)
                {
                    string p = Path.Combine(root, folder, name + ext);
                    if (File.Exists(p)) return p;
                }
            return null;
        }

        /// <summary>The map info line of a stage (1-based), or of a named map id; null when missing.</summary>
        public string InfoLine(string name)
        {
            string p = Find("MapInfo", name);
            return p == null ? null : File.ReadAllText(p).Trim().Split('\n')[0].Trim();
        }

        /// <summary>Names (after "Map_") present in a folder of any root, matching pattern.</summary>
        public IEnumerable<string> Names(string folder, string pattern)
        {
            var rx = new Regex("^Map_(" + pattern + ")(\\.txt|\\.bytes)?$");
            var seen = new SortedSet<string>(StringComparer.Ordinal);
            foreach (string root in Roots)
            {
                string dir = Path.Combine(root, folder);
                if (!Directory.Exists(dir)) continue;
                foreach (string f in Directory.GetFiles(dir))
                {
                    Match m = rx.Match(Path.GetFileName(f));
                    if (m.Success) seen.Add(m.Groups[1].Value);
                }
            }
            return seen;
        }

        /// <summary>The highest NNNN with a map info file, 0 when none.</summary>
        public int StageCount()
        {
            return Names("MapInfo", "\\d{4}").Select(int.Parse).DefaultIfEmpty(0).Max();
        }
    }
}
