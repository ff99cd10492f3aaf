/*
 * Stand-in for the game's UI API (Verse): no renderer. Each widget adds one text line to
 * StubScreen.Lines and takes the input the host left in StubScreen (a slider value, a checkbox
 * toggle, a button click) when it is drawn. Windows added to the stack stay there until the host
 * answers them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Verse
{
    // ────────────────────────────────────────
    // 호스트 입력 / 출력
    // ────────────────────────────────────────
    public static class StubScreen
    {
        public static readonly Dictionary<int, float> SliderInput = new Dictionary<int, float>();
        public static readonly HashSet<int> CheckboxToggles = new HashSet<int>();
        public static string ButtonClick;
        public static readonly List<string> Lines = new List<string>();
        internal static int sliderCount, checkboxCount;

        // Starts a draw: widget indices count from 0 again and the previous lines are dropped.
        public static void BeginFrame()
        {
            sliderCount = checkboxCount = 0;
            Lines.Clear();
        }

        // Ends a draw: input is taken once.
        public static void EndFrame()
        {
            SliderInput.Clear();
            CheckboxToggles.Clear();
            ButtonClick = null;
        }
    }

    // ────────────────────────────────────────
    // Widgets / Listing_Standard
    // ────────────────────────────────────────
    public static class Widgets
    {
        /// <summary>
        /// Both scroll calls are empty in this stub. In the game, BeginScrollView opens a clipped,
        /// scrollable area and updates scrollPosition from input.
        /// </summary>
        public static void BeginScrollView(Rect outRect, ref Vector2 scrollPosition, Rect viewRect, bool showScrollbars = true)
        {
        }

        public static void EndScrollView()
        {
        }

        public static float HorizontalSlider(Rect rect, float value, float min, float max, bool middleAlignment = false,
            string label = null, string leftAlignedLabel = null, string rightAlignedLabel = null, float roundTo = -1f)
        {
            var index = StubScreen.sliderCount++;
            if (StubScreen.SliderInput.TryGetValue(index, out var input))
            {
                value = Math.Min(Math.Max(input, min), max);
                if (roundTo > 0f) value = (float)Math.Round(value / roundTo) * roundTo;
            }
            StubScreen.Lines.Add($"<slider {index}: {value.ToString("0.###", CultureInfo.InvariantCulture)}>");
            return value;
        }
    }

    public class Listing_Standard
    {
        public float verticalSpacing = 2f;
        private Rect listingRect;
        private float curY;

        public float CurHeight => curY;

        public void Begin(Rect rect)
        {
            listingRect = rect;
            curY = 0f;
        }

        public void End()
        {
        }

        public Rect GetRect(float height)
        {
            var rect = new Rect(listingRect.x, listingRect.y + curY, listingRect.width, height);
            curY += height + verticalSpacing;
            return rect;
        }

        public void Gap(float gapHeight = 12f) => curY += gapHeight;

        /// <summary>
        /// This stub only adds the gap. The game's GapLine also draws a horizontal line across the
        /// listing.
        /// </summary>
        public void GapLine(float gapHeight = 12f) => Gap(gapHeight);

        public void Label(string label)
        {
            // The height is fixed at 24 here. The game's Label measures the text to size its row.
            GetRect(24f);
            StubScreen.Lines.Add(label);
        }

        public void CheckboxLabeled(string label, ref bool checkOn, string tooltip = null)
        {
            GetRect(24f);
            var index = StubScreen.checkboxCount++;
            if (StubScreen.CheckboxToggles.Contains(index)) checkOn = !checkOn;
            StubScreen.Lines.Add($"<check {index}: [{(checkOn ? "x" : " ")}] {label}> ({tooltip})");
        }

        public bool ButtonText(string label)
        {
            GetRect(30f);
            StubScreen.Lines.Add($"<button: {label}>");
            return StubScreen.ButtonClick == label;
        }
    }

    // ────────────────────────────────────────
    // Window / WindowStack / Dialog_MessageBox
    // ────────────────────────────────────────
    public abstract class Window
    {
    }

    public class WindowStack
    {
        public readonly List<Window> Windows = new List<Window>();

        public void Add(Window window) => Windows.Add(window);
    }

    public static class Find
    {
        public static WindowStack WindowStack { get; } = new WindowStack();
    }

    public class Dialog_MessageBox : Window
    {
        public string text;
        public Action confirmedAction;

        /// <summary>
        /// destructive is ignored in this stub. The game uses it to style the confirm button as
        /// destructive.
        /// </summary>
        public static Dialog_MessageBox CreateConfirmation(string text, Action confirmedAct, bool destructive = false) =>
            new Dialog_MessageBox { text = text, confirmedAction = confirmedAct };
    }
}
