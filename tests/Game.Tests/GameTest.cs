// Base of the tests: a fresh save and fresh static state, then the game driven through the player's own command interpreter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        readonly StringWriter output = new StringWriter();
        protected Host Host;

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsPath);
            ResetStatics();
        }

        // A new launch of the app on the same save: the game's statics as a new process has them, then the host's start.
        protected string Launch(params string[] lines)
        {
            ResetStatics();
            Host = new Host(output);
            Host.Start();
            return Run(lines);
        }

        protected string Run(params string[] lines)
        {
            var from = output.GetStringBuilder().Length;
            foreach (var line in lines) Host.Execute(line);
            return output.ToString().Substring(from);
        }

        protected static string LogText => string.Join("\n", Engine.Log);

        // Stage 1-1:  11 10  9 / 12  7  8 / 5  6  1 / 4  3  2 (columns 1-3, rows 1-4 from the top)
        protected const string SolveStage1_1 = "drag 3 3 3 4 1 4 1 3 2 3 2 2 3 2 3 1 1 1 1 2";
        protected const string SolveStage1_2 = "drag 3 1 1 1 1 2 3 2 3 4 2 4 2 3 1 3 1 4";

        // From the title: level 1, then the stage, waited until it is in play.
        protected static string[] ToStage(int stage) => new[] { "wait 3", "tap Start", "wait 1", "tap Level 1", "wait 1", $"tap {stage}", "wait 2" };

        // The drag through every cell of the puzzle on the last screen shown, in the order its numbers give (the format of Host.Screen).
        protected static string Solve(string screen)
        {
            var rows = screen.Substring(screen.LastIndexOf("puzzle:")).Split('\n').Skip(2)
                .Select(l => Regex.Match(l, @"^\s*(\d+)\s(.*)$")).TakeWhile(m => m.Success).ToList();
            var cells = rows.SelectMany(m => Regex.Matches(m.Groups[2].Value, @"(\d+|\.)[*+ ]?\s*").Select((c, i) => (n: c.Groups[1].Value, col: i + 1, row: int.Parse(m.Groups[1].Value))))
                .Where(c => c.n != ".").OrderBy(c => int.Parse(c.n));
            return "drag " + string.Join(" ", cells.Select(c => $"{c.col} {c.row}"));
        }

        // Every static field of the game's types with the value its initializer gave (read before any test runs).
        static readonly List<(FieldInfo field, object initial, object[] items)> statics = ReadStatics();

        static GameTest() { } // so the statics are read before any test's own code runs

        static List<(FieldInfo, object, object[])> ReadStatics()
        {
            var game = typeof(DialogManager).Assembly;
            var types = new HashSet<Type>();
            foreach (var t in game.GetTypes())
                for (var b = t; b != null && b.Assembly == game; b = b.BaseType)
                    if (!b.ContainsGenericParameters) types.Add(b);
            var list = new List<(FieldInfo, object, object[])>();
            foreach (var t in types)
                try
                {
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral)
                        {
                            var value = f.GetValue(null);
                            list.Add((f, value, value is System.Collections.IDictionary d ? Entries(d)
                                : IsCollection(value) ? ((System.Collections.IEnumerable)value).Cast<object>().ToArray() : null));
                        }
                }
                catch (TargetInvocationException) { } // a type whose initializer throws on a desktop, as it does at its first use
            return list;
        }

        static object[] Entries(System.Collections.IDictionary d)
        {
            var entries = new List<object>();
            for (var e = d.GetEnumerator(); e.MoveNext();) entries.Add(e.Entry);
            return entries.ToArray();
        }

        static bool IsCollection(object value) => value is System.Collections.IEnumerable && value.GetType().GetMethod("Clear", Type.EmptyTypes) != null && !(value is Array);

        // Statics as a new process has them: the initial values back, the collections that the initializers made holding what they held then.
        static void ResetStatics()
        {
            foreach (var (field, initial, items) in statics)
            {
                if (items != null)
                {
                    initial.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(initial, null);
                    foreach (var item in items)
                        if (item is System.Collections.DictionaryEntry e) ((System.Collections.IDictionary)initial).Add(e.Key, e.Value);
                        else initial.GetType().GetMethod("Add", new[] { item.GetType() })?.Invoke(initial, new[] { item });
                }
                if (!field.IsInitOnly) field.SetValue(null, initial);
            }
        }

        public void Dispose()
        {
            File.Delete(PrefsPath);
        }
    }
}
