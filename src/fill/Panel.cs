/*
 * One cell of a single-stroke fill puzzle. Callers own a shared list, historyPanel, that holds the
 * drawn path in order from the start panel, and SetStartPanel seeds it. UpdatePanel cuts the path
 * back to this panel when it is already drawn, or appends it when it sits one unit beside the
 * path's end. DrawPanel sets route sprites on this panel and the previous one from the side each
 * was entered, kept in directionIn. Colors come from GameController in Awake, and two public
 * callbacks forward to GameController.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using Belravio;
using Audio = Belravio.Audio;
using BelravioLegacy;

namespace fill
{
    public class Panel : MonoBehaviour
    {
        [SerializeField] private GameObject objDraw;
        [SerializeField] private GameObject objRouteHalf;
        [SerializeField] private GameObject objRouteStraight;
        [SerializeField] private GameObject objRouteCorner;
        [SerializeField] private GameObject objRouteDraw;
        [SerializeField] private GameObject objHintContainer;
        [SerializeField] private GameObject objHintDraw;
        [SerializeField] private GameObject objHintRouteContainer;
        [SerializeField] private GameObject objHintRouteDraw;

        /// <summary>
        /// True while this panel is part of the drawn path. It decides whether UpdatePanel cuts
        /// back or tries to extend.
        /// </summary>
        private bool isDraw;
        /// <summary>
        /// The side through which the path entered this panel; it is None for the start panel and
        /// for never-drawn panels. ResetPanel leaves it stale, but DrawPanel rewrites it before it
        /// is read again.
        /// </summary>
        private Direction directionIn;

        private enum Direction
        {
            None = 0,
            Top = 1,
            Right = 2,
            Bottom = 3,
            Left = 4
        }

        /// <summary>
        /// Cached rotations for the route sprites. Each route piece is one sprite turned toward the
        /// needed side.
        /// </summary>
        private static readonly Quaternion Euler_0_0_0 = Quaternion.Euler(0, 0, 0);
        private static readonly Quaternion Euler_0_0_180 = Quaternion.Euler(0, 0, 180);
        private static readonly Quaternion Euler0_0_270 = Quaternion.Euler(0, 0, 270);
        private static readonly Quaternion Euler_0_0_90 = Quaternion.Euler(0, 0, 90);

        /// <summary>
        /// Set by StageCreator from the stage data, where value 1 marks the start panel.
        /// </summary>
        public int OrderNum
        {
            get;
            set;
        }

        private void Awake()
        {
            isDraw = false;

            // The path and route sprites take the game's panel color, and both hint sprites take
            // the color that hint() derives from it.
            var basePanelColor = GameController.Instance.PanelColor;
            var hintColor = basePanelColor.hint();
            objDraw.GetComponent<SpriteRenderer>().color = basePanelColor;
            objRouteDraw.GetComponent<SpriteRenderer>().color = basePanelColor;
            objHintDraw.GetComponent<SpriteRenderer>().color = hintColor;
            objHintRouteDraw.GetComponent<SpriteRenderer>().color = hintColor;
        }

        private void Start()
        {
            GetComponent<Animator>().Play("PanelStart");
        }

        /// <summary>
        /// Must run before any UpdatePanel, because UpdatePanel reads the last list entry and fails
        /// on an empty list.
        /// </summary>
        public void SetStartPanel(List<Panel> historyPanel)
        {
            isDraw = true;
            objDraw.SetActive(true);
            historyPanel.Add(this);
        }

        public void UpdatePanel(List<Panel> historyPanel, int countPanel, bool isHint = false)
        {
            // Touching a drawn panel cuts the path back to it. The sound plays only when the path
            // holds more than the start panel, and never for hints.
            if (isDraw)
            {
                if (!isHint && historyPanel.Count > 1)
                {
                    AudioManager.Instance.PlaySE(Audio.SE.se_color_fill);
                }
                ResetHistroy(historyPanel);
            }
            else if (CanDrawPanle(historyPanel))
            {
                // Silent for the step that fills the last panel. With countPanel 10, a history of
                // 8 plays the sound (8 + 1 < 10) and a history of 9 does not.
                if (!isHint && historyPanel.Count + 1 < countPanel)
                {
                    AudioManager.Instance.PlaySE(Audio.SE.se_color_fill);
                }
                DrawPanel(historyPanel);
            }
        }

        /// <summary>
        /// Turns on this panel's hint marker and the previous panel's hint link, moving the link to
        /// the side facing this panel. If prevPanel is not one unit away, the link stays at its
        /// last position and rotation.
        /// </summary>
        public void ShowHint(Panel prevPanel)
        {
            objHintContainer.SetActive(true);
            prevPanel.objHintRouteContainer.SetActive(true);

            if (prevPanel.transform.localPosition == this.transform.localPosition + Vector3.up)
            {
                prevPanel.objHintRouteContainer.transform.localPosition = new Vector3(1f, -0.5f, 0);
                prevPanel.objHintRouteContainer.transform.rotation = Euler_0_0_90;
            }
            else if (prevPanel.transform.localPosition == this.transform.localPosition + Vector3.right)
            {
                prevPanel.objHintRouteContainer.transform.localPosition = new Vector3(-0.5f, 0, 0);
                prevPanel.objHintRouteContainer.transform.rotation = Euler_0_0_0;
            }
            else if (prevPanel.transform.localPosition == this.transform.localPosition + Vector3.down)
            {
                prevPanel.objHintRouteContainer.transform.localPosition = new Vector3(1f, 0.5f, 0);
                prevPanel.objHintRouteContainer.transform.rotation = Euler_0_0_90;
            }
            else if (prevPanel.transform.localPosition == this.transform.localPosition + Vector3.left)
            {
                prevPanel.objHintRouteContainer.transform.localPosition = new Vector3(0.5f, 0, 0);
            }
        }

        /// <summary>
        /// Clears route and hint sprites so only the fill shows while PanelGoal plays, then fires a
        /// success haptic.
        /// </summary>
        public void CompletePanel()
        {
            ResetRoute();
            ResetHint();
            GetComponent<Animator>().Play("PanelGoal");
            HapticFeedback.Generate(Haptic.FeedBackType.NortificationSuccess);
        }

        public void FinishStartAnimation()
        {
            GameController.Instance.CallbackFinishStartAnimation();
        }

        public void FinishCompleteAnimation()
        {
            GameController.Instance.CallbackFinishCompleteAnimation();
        }

        /// <summary>
        /// Called only after CanDrawPanle passes, so historyPanel is non-empty and its last entry
        /// is a neighbour.
        /// </summary>
        private void DrawPanel(List<Panel> historyPanel)
        {
            isDraw = true;
            objDraw.SetActive(true);

            objRouteHalf.SetActive(true);

            var prevPanel = historyPanel[historyPanel.Count - 1];
            // The previous panel's route pieces are rebuilt from scratch, since its exit toward
            // this panel is only known now.
            prevPanel.ResetRoute();
            // In every branch below, objRouteDraw is moved half a unit toward this panel, drawing
            // the connector across the shared edge.
            prevPanel.objRouteDraw.SetActive(true);

            // prevPanel sits one unit above, so the path enters this panel from the top. For
            // prevPanel, each branch picks a half stub if it is the start, or a straight piece if
            // it was entered opposite its exit toward this panel. Any other entry side gets a
            // corner.
            if (prevPanel.transform.localPosition == this.transform.localPosition + Vector3.up)
            {
                this.directionIn = Direction.Top;
                objRouteHalf.transform.localRotation = Euler_0_0_0;
                prevPanel.objRouteDraw.transform.localPosition = new Vector3(0, -0.5f, 0);

                // There is no Bottom case, because that would mean prevPanel was entered from this
                // panel. A panel already in the history never reaches DrawPanel.
                switch (prevPanel.directionIn)
                {
                    case Direction.None:
                        prevPanel.objRouteHalf.SetActive(true);
                        prevPanel.objRouteHalf.transform.localRotation = Euler_0_0_180;
                        break;
                    case Direction.Top:
                        prevPanel.objRouteStraight.SetActive(true);
                        prevPanel.objRouteStraight.transform.localRotation = Euler_0_0_0;
                        break;
                    case Direction.Right:
                        prevPanel.objRouteCorner.SetActive(true);
                        prevPanel.objRouteCorner.transform.localRotation = Euler0_0_270;
                        break;
                    case Direction.Left:
                        prevPanel.objRouteCorner.SetActive(true);
                        prevPanel.objRouteCorner.transform.localRotation = Euler_0_0_180;
                        break;
                }
            }
            else if (prevPanel.transform.localPosition == this.transform.localPosition + Vector3.right)
            {
                this.directionIn = Direction.Right;
                objRouteHalf.transform.localRotation = Euler0_0_270;
                prevPanel.objRouteDraw.transform.localPosition = new Vector3(-0.5f, 0, 0);

                // No Left case, for the same reason as above.
                switch (prevPanel.directionIn)
                {
                    case Direction.None:
                        prevPanel.objRouteHalf.SetActive(true);
                        prevPanel.objRouteHalf.transform.localRotation = Euler_0_0_90;
                        break;
                    case Direction.Top:
                        prevPanel.objRouteCorner.SetActive(true);
                        prevPanel.objRouteCorner.transform.localRotation = Euler_0_0_90;
                        break;
                    case Direction.Right:
                        prevPanel.objRouteStraight.SetActive(true);
                        prevPanel.objRouteStraight.transform.localRotation = Euler_0_0_90;
                        break;
                    case Direction.Bottom:
                        prevPanel.objRouteCorner.SetActive(true);
                        prevPanel.objRouteCorner.transform.localRotation = Euler_0_0_180;
                        break;
                }
            }
            else if (prevPanel.transform.localPosition == this.transform.localPosition + Vector3.down)
            {
                this.directionIn = Direction.Bottom;
                objRouteHalf.transform.localRotation = Euler_0_0_180;
                prevPanel.objRouteDraw.transform.localPosition = new Vector3(0, 0.5f, 0);

                // No Top case, for the same reason as above.
                switch (prevPanel.directionIn)
                {
                    case Direction.None:
                        prevPanel.objRouteHalf.SetActive(true);
                        prevPanel.objRouteHalf.transform.localRotation = Euler_0_0_0;
                        break;
                    case Direction.Right:
                        prevPanel.objRouteCorner.SetActive(true);
                        prevPanel.objRouteCorner.transform.localRotation = Euler_0_0_0;
                        break;
                    case Direction.Bottom:
                        prevPanel.objRouteStraight.SetActive(true);
                        prevPanel.objRouteStraight.transform.localRotation = Euler_0_0_0;
                        break;
                    case Direction.Left:
                        prevPanel.objRouteCorner.SetActive(true);
                        prevPanel.objRouteCorner.transform.localRotation = Euler_0_0_90;
                        break;
                }
            }
            else if (prevPanel.transform.localPosition == this.transform.localPosition + Vector3.left)
            {
                this.directionIn = Direction.Left;
                objRouteHalf.transform.localRotation = Euler_0_0_90;
                prevPanel.objRouteDraw.transform.localPosition = new Vector3(0.5f, 0, 0);

                // No Right case, for the same reason as above.
                switch (prevPanel.directionIn)
                {
                    case Direction.None:
                        prevPanel.objRouteHalf.SetActive(true);
                        prevPanel.objRouteHalf.transform.localRotation = Euler0_0_270;
                        break;
                    case Direction.Top:
                        prevPanel.objRouteCorner.SetActive(true);
                        prevPanel.objRouteCorner.transform.localRotation = Euler_0_0_0;
                        break;
                    case Direction.Bottom:
                        prevPanel.objRouteCorner.SetActive(true);
                        prevPanel.objRouteCorner.transform.localRotation = Euler0_0_270;
                        break;
                    case Direction.Left:
                        prevPanel.objRouteStraight.SetActive(true);
                        prevPanel.objRouteStraight.transform.localRotation = Euler_0_0_90;
                        break;
                }
            }

            // Appended last so the next call sees this panel as the end of the path.
            historyPanel.Add(this);
        }

        private void ResetHistroy(List<Panel> historyPanel)
        {
            // The walk uses a reversed copy, going from the path's end back toward this panel
            // while entries are removed from the original list. For example, a path A, B, C, D cut
            // at B resets D and C and leaves A, B.
            var reverseHistory = new List<Panel>(historyPanel);
            reverseHistory.Reverse();

            foreach (var panel in reverseHistory)
            {
                if (panel != this)
                {
                   panel.ResetPanel();
                   historyPanel.Remove(panel);
                }
                else
                {
                    break;
                }
            }

            // This panel is the path end again, so its outgoing pieces are cleared and only the
            // half stub on its entry side comes back. The start panel (None) shows none.
            ResetRoute();
            switch (directionIn)
            {
                case Direction.None:
                    objRouteHalf.SetActive(false);
                    break;
                case Direction.Top:
                    objRouteHalf.SetActive(true);
                    objRouteHalf.transform.localRotation = Euler_0_0_0;
                    break;
                case Direction.Right:
                    objRouteHalf.SetActive(true);
                    objRouteHalf.transform.localRotation = Euler0_0_270;
                    break;
                case Direction.Bottom:
                    objRouteHalf.SetActive(true);
                    objRouteHalf.transform.localRotation = Euler_0_0_180;
                    break;
                case Direction.Left:
                    objRouteHalf.SetActive(true);
                    objRouteHalf.transform.localRotation = Euler_0_0_90;
                    break;
            }
        }

        /// <summary>
        /// Clears the fill and every route piece, taking the panel out of the drawn path.
        /// </summary>
        private void ResetPanel()
        {
            isDraw = false;
            objDraw.SetActive(false);
            this.ResetRoute();
        }
        
        private void ResetRoute()
        {
            objRouteHalf.SetActive(false);
            objRouteStraight.SetActive(false);
            objRouteCorner.SetActive(false);
            objRouteDraw.SetActive(false);
        }

        private void ResetHint()
        {
            objHintContainer.SetActive(false);
            objHintRouteContainer.SetActive(false);
        }

        /// <summary>
        /// Needs a non-empty history. Returns true only for a panel not yet in the path that lies
        /// exactly one unit up, right, down or left of the last panel, which matches StageCreator's
        /// one-unit spacing.
        /// </summary>
        private bool CanDrawPanle(List<Panel> historyPanel)
        {
            if (historyPanel.Contains(this))
            {
                return false;
            }

            var prevPanel = historyPanel[historyPanel.Count - 1];

            if (this.transform.localPosition == prevPanel.transform.localPosition + Vector3.up)
            {
                return true;
            }
            else if (this.transform.localPosition == prevPanel.transform.localPosition + Vector3.right)
            {
                return true;
            }
            else if (this.transform.localPosition == prevPanel.transform.localPosition + Vector3.down)
            {
                return true;
            }
            else if (this.transform.localPosition == prevPanel.transform.localPosition + Vector3.left)
            {
                return true;
            }

            return false;
        }
    }
}
