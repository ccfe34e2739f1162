// Writes src/Resources/StageData/Level{L}/{N}.bytes for levels 1..20, stages 1..100: a JSON array of rows (top first),
// 0 a hole, 1..n one path through every other cell, encrypted with fill.StageCreator.EncryptLocalizeFile.
// Seeded per stage, so a rerun writes the same files. Run from the repo root: dotnet run --project tools/StageGen
using System;
using System.IO;
using System.Linq;

static class StageGen
{
    // Board sizes (width, height) by area, up to GameConst.MaxPanel (6 x 8).
    static readonly (int w, int h)[] Sizes =
    {
        (3, 4), (3, 5), (4, 4), (3, 6), (4, 5), (3, 7), (4, 6), (5, 5),
        (4, 7), (5, 6), (4, 8), (5, 7), (6, 6), (5, 8), (6, 7), (6, 8)
    };
    static readonly int[] DX = { 1, -1, 0, 0 }, DY = { 0, 0, 1, -1 };

    static void Main(string[] args)
    {
        var root = args.Length > 0 ? args[0] : "src/Resources/StageData";
        for (int level = 1; level <= 20; level++)
        {
            var dir = Path.Combine(root, "Level" + level);
            Directory.CreateDirectory(dir);
            for (int stage = 1; stage <= 100; stage++)
            {
                var g = Make(level, stage);
                var rows = Enumerable.Range(0, g.GetLength(0))
                    .Select(y => "[" + string.Join(",", Enumerable.Range(0, g.GetLength(1)).Select(x => Math.Max(0, g[y, x]))) + "]");
                var json = "[" + string.Join(",", rows) + "]";
                File.WriteAllBytes(Path.Combine(dir, stage + ".bytes"), fill.StageCreator.EncryptLocalizeFile(json));
            }
        }
    }

    static int[,] Make(int level, int stage)
    {
        var rng = new Random(level * 1000 + stage);
        // Grows from 3 x 4 at 1-1 to 6 x 8 by level 20, a size either way from the trend.
        double trend = ((level - 1) * 100 + stage - 1) / 1999.0 * (Sizes.Length - 1);
        int index = level == 1 && stage == 1 ? 0 : Math.Clamp((int)Math.Floor(trend + rng.NextDouble() * 2 - 0.5), 0, Sizes.Length - 1);
        var (w, h) = Sizes[index];
        int holes = w * h >= 16 && rng.Next(3) == 0 ? 1 + rng.Next(Math.Min(4, w * h / 12)) : 0;
        while (true)
        {
            var g = new int[h, w];
            for (int i = 0; i < holes; i++)
            {
                g[rng.Next(h), rng.Next(w)] = -1;
            }
            bool empty = Enumerable.Range(0, h).Any(y => Enumerable.Range(0, w).All(x => g[y, x] < 0))
                || Enumerable.Range(0, w).Any(x => Enumerable.Range(0, h).All(y => g[y, x] < 0));
            int total = g.Cast<int>().Count(v => v == 0);
            for (int tries = 0; tries < 4 && !empty; tries++)
            {
                int x = rng.Next(w), y = rng.Next(h), budget = 20000;
                if (g[y, x] == 0 && Walk(g, x, y, 1, total, rng, ref budget))
                {
                    return g;
                }
            }
        }
    }

    // Depth-first search for a path through every free cell, trying the neighbour with the fewest free
    // neighbours first (Warnsdorff), ties at random; gives up when the budget runs out.
    static bool Walk(int[,] g, int x, int y, int n, int total, Random rng, ref int budget)
    {
        g[y, x] = n;
        if (n == total)
        {
            return true;
        }
        if (--budget > 0)
        {
            var next = Enumerable.Range(0, 4).Select(d => (x: x + DX[d], y: y + DY[d]))
                .Where(p => Free(g, p.x, p.y))
                .OrderBy(p => Enumerable.Range(0, 4).Count(d => Free(g, p.x + DX[d], p.y + DY[d])))
                .ThenBy(_ => rng.Next())
                .ToList();
            foreach (var p in next)
            {
                if (Walk(g, p.x, p.y, n + 1, total, rng, ref budget))
                {
                    return true;
                }
            }
        }
        g[y, x] = 0;
        return false;
    }

    static bool Free(int[,] g, int x, int y)
    {
        return y >= 0 && y < g.GetLength(0) && x >= 0 && x < g.GetLength(1) && g[y, x] == 0;
    }
}
