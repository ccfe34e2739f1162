// The host's part of Unity: starts the game, then runs typed commands (taps, touches, waits, screen and log dumps).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using fill;

namespace Player
{
    public class Host
    {
        public const string Help = @"commands:
  tap NAME          tap the button named NAME (or showing the text NAME); NAME#k: the k-th such button, PARENT/NAME: one under PARENT
  touch C R         touch the puzzle cell at column C, row R (from 1; row 1 is the top row) and lift the finger
  touch C R C R     hold a finger on the first cell, put a second finger on the other, lift both
  drag C R C R ...  put a finger on the first cell, slide it through the next ones (straight runs between them filled in), lift
  wait S            let S seconds pass (30 frames a second)
  pause | resume    send the app to the background / bring it back
  back              press the back key (Escape)
  screen            print the screen: objects with their ""texts"", [buttons] ((off): not interactable), <images>, the puzzle
  screen colors     the same with the colour (#RRGGBB) of each text, button and image
  log               print the log lines since the last 'log': sounds, analytics, ads, alerts
  quit              end";
        const int Width = 110;
        readonly TextWriter o;
        int logSeen;

        public Host(TextWriter output) { o = output; }

        // Resets the engine, runs the [RuntimeInitializeOnLoadMethod] methods, registers the scenes and prefabs and loads Manager.
        public void Start()
        {
            Engine.Reset();
            logSeen = 0;
            var inits = new[] { typeof(DialogManager).Assembly, typeof(Engine).Assembly }.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>())).Where(x => x.a != null).ToList();
            foreach (var x in inits.Where(x => x.a.loadType != RuntimeInitializeLoadType.AfterSceneLoad)) Run(x.m);
            Scenes.Register();
            SceneManager.LoadScene("Manager");
            Engine.Step();
            foreach (var x in inits.Where(x => x.a.loadType == RuntimeInitializeLoadType.AfterSceneLoad)) Run(x.m);
            o.WriteLine("started: scene Manager");
        }

        static void Run(MethodInfo m)
        {
            try { m.Invoke(null, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        // Runs one command line; false when the game is over (quit, or the app quit itself).
        public bool Execute(string line)
        {
            var a = (line ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#")) return true;
            var arg = line.Trim().Substring(a[0].Length).Trim();
            var logged = Engine.Log.Count;
            try
            {
                switch (a[0].ToLowerInvariant())
                {
                    case "quit": return false;
                    case "help": o.WriteLine(Help); return true;
                    case "screen": colors = arg.Equals("colors", StringComparison.OrdinalIgnoreCase); Screen(); return true;
                    case "log": Log(); return true;
                    case "tap": Tap(arg); break;
                    case "touch": Drag(Nums(a, "touch C R"), 2); break;
                    case "drag": Drag(Nums(a, "drag C R C R ..."), 4); break;
                    case "wait":
                        var s = a.Length > 1 ? float.Parse(a[1], CultureInfo.InvariantCulture) : 1f;
                        Engine.Wait(s);
                        o.WriteLine($"waited {s}s");
                        break;
                    case "pause":
                    case "resume":
                        Engine.Pause(a[0] == "pause");
                        Engine.Step();
                        o.WriteLine(a[0] == "pause" ? "paused" : "resumed");
                        break;
                    case "back":
                        Engine.PressKey(KeyCode.Escape);
                        Engine.Step();
                        o.WriteLine("pressed back");
                        break;
                    default: o.WriteLine($"unknown command '{a[0]}' (try help)"); return true;
                }
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException t) e = t.InnerException;
                o.WriteLine($"error: {e.GetType().Name}: {e.Message}");
            }
            var errors = Engine.Log.Skip(logged).Count(l => l.StartsWith("[error]") || l.StartsWith("[exception]"));
            if (errors > 0) o.WriteLine($"({errors} errors: see log)");
            if (!Engine.QuitRequested) return true;
            o.WriteLine("the application quit");
            return false;
        }

        void Tap(string spec)
        {
            int k = 1, h = spec.LastIndexOf('#'), s;
            if (h > 0 && int.TryParse(spec.Substring(h + 1), out var n) && n > 0) (k, spec) = (n, spec.Substring(0, h));
            string parent = (s = spec.LastIndexOf('/')) > 0 ? spec.Substring(0, s) : null;
            spec = spec.Substring(s + 1);
            var shown = Engine.AllObjects().Select(g => g.GetComponent<Button>())
                .Where(b => b != null && b.IsActive() && (parent == null || Up(b.transform).Any(t => Is(t.name, parent)))).ToList();
            var found = shown.Where(b => Is(b.name, spec)).ToList();
            if (found.Count == 0) found = shown.Where(b => Down(b.transform).Any(t => t.gameObject.activeInHierarchy && Is(t.GetComponent<Text>()?.text, spec))).ToList();
            if (found.Count < k)
            {
                o.WriteLine(found.Count == 0 ? $"no button '{spec}' on screen" : $"only {found.Count} buttons '{spec}' on screen");
                return;
            }
            var btn = found[k - 1];
            var path = string.Join("/", Up(btn.transform).Reverse().Select(t => Name(t.gameObject))) + (found.Count > 1 ? "#" + k : "");
            o.WriteLine(btn.Click() ? $"tapped {path}" : $"{path} is not interactable");
            Engine.Step();
        }

        static int[] Nums(string[] a, string usage)
        {
            var n = new int[a.Length - 1];
            for (int i = 1; i < a.Length; i++)
                if (!int.TryParse(a[i], out n[i - 1])) throw new ArgumentException("usage: " + usage);
            return n;
        }

        // A finger on the first cell (Began), through each next cell one frame at a time (Moved), lifted (Ended).
        void Drag(int[] n, int min)
        {
            if (n.Length < min || n.Length % 2 != 0) throw new ArgumentException("give a column and a row for each cell");
            var ps = Panels();
            if (ps.Count == 0 || Camera.main == null) { o.WriteLine("no puzzle on screen"); return; }
            int rows = ps.Max(Y) + 1;
            Touch At(int finger, int c, int r, TouchPhase phase)
            {
                var at = Camera.main.WorldToScreenPoint(new Vector3(c - 0.5f, rows - r + 0.5f, 0f)); // the middle of the cell
                return new Touch { fingerId = finger, position = new Vector2(at.x, at.y), phase = phase };
            }
            if (min == 2 && n.Length == 4) // touch C R C R: a finger held on the first cell, a second finger put on the other
            {
                foreach (var f in new[] { new[] { At(0, n[0], n[1], TouchPhase.Began) }, new[] { At(0, n[0], n[1], TouchPhase.Stationary), At(1, n[2], n[3], TouchPhase.Began) },
                    new[] { At(0, n[0], n[1], TouchPhase.Ended), At(1, n[2], n[3], TouchPhase.Ended) } })
                {
                    Engine.SetTouches(f);
                    Engine.Step();
                }
                o.WriteLine($"touched ({n[0]},{n[1]}), a second finger ({n[2]},{n[3]})");
                return;
            }
            var cells = new List<(int c, int r)> { (n[0], n[1]) };
            for (int i = 2; i < n.Length; i += 2)
            {
                var (c, r) = cells[cells.Count - 1];
                while (c != n[i]) cells.Add((c += Math.Sign(n[i] - c), r));
                while (r != n[i + 1]) cells.Add((c, r += Math.Sign(n[i + 1] - r)));
            }
            for (int i = 0; i <= cells.Count; i++)
            {
                var (c, r) = cells[Math.Min(i, cells.Count - 1)];
                var phase = i == 0 ? TouchPhase.Began : i == cells.Count ? TouchPhase.Ended : TouchPhase.Moved;
                Engine.SetTouches(At(0, c, r, phase));
                Engine.Step();
            }
            o.WriteLine((min == 2 ? "touched " : "dragged ") + string.Join(" ", cells.Select(x => $"({x.c},{x.r})")));
        }

        void Log()
        {
            var log = Engine.Log;
            if (logSeen > log.Count) logSeen = 0;
            o.WriteLine(logSeen == log.Count ? "-- log: nothing new" : "-- log");
            var lines = log.Skip(logSeen).ToList();
            for (int i = 0, n; i < lines.Count; i += n)
            {
                for (n = 1; i + n < lines.Count && lines[i + n] == lines[i]; n++) { }
                o.WriteLine(n > 1 ? $"  {lines[i]} ×{n}" : "  " + lines[i]);
            }
            logSeen = log.Count;
        }

        void Screen()
        {
            o.WriteLine($"-- screen: {SceneManager.GetActiveScene().name}, t={Time.time.ToString("0.0", CultureInfo.InvariantCulture)}s");
            foreach (var root in Engine.AllObjects().Where(g => g.transform.parent == null).OrderBy(g => g.GetComponent<DialogManager>() != null))
                foreach (var l in Lines(root.transform)) o.WriteLine(l);
            var ps = Panels();
            if (ps.Count == 0) return;
            int w = ps.Max(X) + 1, h = ps.Max(Y) + 1;
            o.WriteLine("puzzle: order of each cell on the solution path; * drawn, + hint shown, . hole");
            o.WriteLine("    " + string.Concat(Enumerable.Range(1, w).Select(c => $"{c,3} ")));
            for (int r = 1; r <= h; r++)
                o.WriteLine($"{r,3} " + string.Concat(Enumerable.Range(1, w).Select(c =>
                {
                    var p = ps.FirstOrDefault(q => X(q) == c - 1 && Y(q) == h - r);
                    return p == null ? "  . " : $"{p.OrderNum,3}{(On(p, "objDraw") ? '*' : On(p, "objHintContainer") ? '+' : ' ')}";
                })));
            // Each hint connector shown (HintRoute), as its panel > the panel on the side it leads to.
            var joins = ps.Where(p => On(p, "objHintRouteContainer")).OrderBy(p => p.OrderNum).Select(p =>
            {
                var at = Part(p, "objHintRouteContainer").transform.localPosition;
                var q = ps.FirstOrDefault(n => at.y != 0 ? X(n) == X(p) && Y(n) == Y(p) + Math.Sign(at.y) : Y(n) == Y(p) && X(n) == X(p) + Math.Sign(at.x));
                return $"{p.OrderNum}>{q?.OrderNum}";
            }).ToList();
            if (joins.Count > 0) o.WriteLine("hint joins: " + string.Join(" ", joins));
        }

        // An active object as text: [button and what it shows], "text", <image>, or Name(...) / Name: with its children.
        static List<string> Lines(Transform t)
        {
            var res = new List<string>();
            var go = t.gameObject;
            if (!go.activeSelf || go.GetComponent<Panel>() != null) return res;
            var kids = Kids(t).Select(Lines).Where(l => l.Count > 0).ToList();
            var button = go.GetComponent<Button>();
            var text = go.GetComponent<Text>();
            var image = go.GetComponent<Image>();
            var hue = colors && image != null ? " " + Hex(image.color) : "";
            if (button != null)
                res.Add($"[{Name(go)}{hue}{(button.interactable ? "" : " (off)")}{string.Concat(kids.SelectMany(k => k).Select(x => " " + x.Trim()))}]");
            else if (text != null && text.text != "")
                res.Add($"\"{text.text.Replace("\n", " ")}\"" + (colors ? " " + Hex(text.color) : ""));
            else if (kids.Count == 0 && image != null && image.enabled)
                res.Add($"<{Name(go)}{hue}{Spot(t)}>");
            if (button != null || text != null || kids.Count == 0) return res;
            string cur = null, last = null;
            int rep = 0;
            bool multi = false;
            void Put(string s)
            {
                if (cur != null && cur.Length + s.Length >= Width) { res.Add(cur); cur = null; }
                cur = cur == null ? s : cur + " " + s;
            }
            void Flush()
            {
                if (last != null) Put(rep > 1 ? $"{last} ×{rep}" : last);
                last = null;
            }
            foreach (var k in kids)
            {
                if (k.Count == 1 && k[0] == last) { rep++; continue; }
                Flush();
                if (k.Count == 1) { last = k[0]; rep = 1; continue; }
                if (cur != null) res.Add(cur);
                cur = null;
                res.AddRange(k);
                multi = true;
            }
            Flush();
            if (cur != null) res.Add(cur);
            if (res.Count == 1 && !multi) return new List<string> { $"{Name(go)}({res[0]})" };
            return res.Select(x => "  " + x).Prepend(Name(go) + ":").ToList();
        }

        // A FingerIcon's icon: " at " and the spot it points at (AtHint, AtCoins), found by position.
        static string Spot(Transform t) => t.parent?.GetComponent<FingerIcon>() is FingerIcon f ? string.Concat(typeof(FingerIcon).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
            .Select(x => x.GetValue(f) as Transform).Where(s => s != null && s.position == t.position).Select(s => " at " + s.name).Take(1)) : "";

        static bool colors;

        static string Hex(Color c) => "#" + string.Concat(new[] { c.r, c.g, c.b }.Concat(c.a < 1f ? new[] { c.a } : new float[0]).Select(v => Mathf.RoundToInt(v * 255).ToString("X2")));

        static List<Panel> Panels() => Engine.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Panel>()).Where(p => p != null).ToList();

        static int X(Panel p) => Mathf.RoundToInt(p.transform.position.x);

        static int Y(Panel p) => Mathf.RoundToInt(p.transform.position.y);

        static GameObject Part(Panel p, string field) => (GameObject)typeof(Panel).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p);

        static bool On(Panel p, string field) => Part(p, field).activeSelf;

        static IEnumerable<Transform> Kids(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);

        static IEnumerable<Transform> Down(Transform t) => Kids(t).SelectMany(Down).Prepend(t);

        static IEnumerable<Transform> Up(Transform t) { for (; t != null; t = t.parent) yield return t; }

        static string Name(GameObject go) => go.name.Replace("(Clone)", "").Trim();

        static bool Is(string name, string spec) => name != null && string.Equals(name.Replace("(Clone)", "").Trim(), spec, StringComparison.OrdinalIgnoreCase);
    }
}
