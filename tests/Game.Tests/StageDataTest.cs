/*
 * Checks stage layouts with the scene's own builder objects, which the tests reach through private
 * fields by reflection. The first test opens stage 1-1 so that the controller exists, then
 * rebuilds all 20 levels × 100 stages and gathers every mismatch into one list, so a single run
 * reports them all. The second test checks stage 1-1 as the game opens it. OnScreen projects a
 * panel's collider corners through the main camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using fill;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StageDataTest : GameTest
    {
        /// <summary>
        /// GetField returns null for a wrong name, and the call then throws.
        /// </summary>
        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        // The panel's collider (what a finger touches) lies wholly inside the screen.
        static bool OnScreen(Panel p)
        {
            var box = p.GetComponent<BoxCollider2D>();
            var middle = p.transform.position + (Vector3)box.offset;
            // A k of -0.5 and 0.5 gives the bottom-left and top-right corners: a 1×1 box centred
            // at (2,3) checks (1.5,2.5) and (2.5,3.5).
            return new[] { -0.5f, 0.5f }.All(k =>
            {
                var at = Camera.main.WorldToScreenPoint(middle + (Vector3)(box.size * k));
                // Points up to one pixel outside an edge still pass.
                return at.x > -1f && at.x < Screen.width + 1f && at.y > -1f && at.y < Screen.height + 1f; // within a pixel
            });
        }

        // Every stage file, built by the Game scene's own StageCreator with the panel prefab: one path 1..n through all panels,
        // framed by the scene's GameCamera so that every panel is on the screen.
        [Fact]
        public void AllTwoThousandStagesBuildOnePathThroughEveryPanel()
        {
            Launch("wait 3", "tap Start", "wait 1", "tap Level 1", "wait 1", "tap 1", "wait 1");
            var creator = Field<StageCreator>(GameController.Instance, "stageCreator");
            var board = Field<GameObject>(GameController.Instance, "objParent").transform;
            var prefab = Field<GameObject>(GameController.Instance, "prefbPanel");
            var camera = Field<GameCamera>(GameController.Instance, "gameCamera");
            // Mismatches are gathered rather than asserted one by one, so a single failure lists
            // every bad stage.
            var faults = new List<string>();
            for (int level = 1; level <= 20; level++)
                for (int stage = 1; stage <= 100; stage++)
                {
                    var name = $"{level}-{stage}";
                    // Each asset is decrypted, then parsed as JSON into rows of cells.
                    var rows = JsonMapper.ToObject(StageCreator.DecryptLocalizeFile(((TextAsset)Resources.Load($"StageData/Level{level}/{stage}")).bytes));
                    var width = rows[0].Count;
                    // A stage may have at most 8 rows and 6 columns, and every row must be as wide
                    // as the first.
                    if (rows.Count > 8 || width > 6 || Enumerable.Range(0, rows.Count).Any(r => rows[r].Count != width))
                        faults.Add($"{name}: rows {rows.Count}, widths {string.Join(",", Enumerable.Range(0, rows.Count).Select(r => rows[r].Count))}");

                    creator.Clear();
                    // The step lets Clear's removals take effect before the next stage is built.
                    Engine.Step();
                    creator.SetStageLevel(level).SetStageNumber(stage).SetParent(board).SetPrefab(prefab).Create();
                    // Sorting by order number puts order i + 1 at index i when the path is whole.
                    var panels = Field<List<GameObject>>(creator, "panelList").Select(g => g.GetComponent<Panel>()).OrderBy(p => p.OrderNum).ToList();
                    var n = panels.Count;
                    // A stage is listed if it has fewer than two panels, if the builder's count,
                    // start panel or grid size disagree with the file, if the orders skip or
                    // repeat, or if a panel is off the board or past the grid's width or height.
                    if (n < 2 || creator.CountPanel != n || creator.StartPanel != panels[0] || creator.MatrixPanel != new Vector2(width, rows.Count)
                        || panels.Select(p => p.OrderNum).Where((o, i) => o != i + 1).Any()
                        || panels.Any(p => p.transform.parent != board || p.transform.position.x >= width || p.transform.position.y >= rows.Count))
                        faults.Add($"{name}: {n} panels, orders {string.Join(",", panels.Select(p => p.OrderNum))}");
                    // The camera is framed on the grid before the on-screen check, as it is in the
                    // scene.
                    camera.SetCameraView(creator.MatrixPanel);
                    if (!panels.All(OnScreen)) faults.Add($"{name}: panels off the screen");
                    for (int i = 1; i < n; i++)
                        if ((panels[i].transform.position - panels[i - 1].transform.position).sqrMagnitude != 1f)
                            faults.Add($"{name}: {i} -> {i + 1} is no step to a neighbour");
                }
            Assert.Empty(faults);
        }

        // Stage 1-1 as it opens: its panels inside the screen, and the game's touches land on them.
        [Fact]
        public void StageOneOneOpensWithItsPanelsOnTheScreen()
        {
            var game = Launch("wait 3", "tap Start", "wait 1", "tap Level 1", "wait 1", "tap 1", "wait 1", "screen");
            Assert.Contains("\"Level 1 - 1\"", game);
            var panels = Engine.AllObjects().Select(g => g.GetComponent<Panel>()).Where(p => p != null).ToList();
            Assert.Equal(12, panels.Count);
            // Stage 1-1 has twelve panels, each of them inside the screen.
            Assert.All(panels, p => Assert.True(OnScreen(p)));
        }
    }
}
