/*
 * Draws the settings screen each frame inside a scroll view: a section header, four percentage
 * sliders bound directly to the settings fields, a developer-mode checkbox, and Apply and Reset
 * buttons. Moving a slider changes the settings object immediately, but the trait definition only
 * changes when Apply is pressed or a confirmed Reset runs, both of which call
 * TraitOffsetApplier.Apply. The scroll height is measured at the end of one frame and used by the
 * next.
 */
using Zalvilor.RangedDamageFactor;
using Zalvilor.Shared;
using Verse;
using RimWorld;
using UnityEngine;

namespace Zalvilor.RangedDamageFactorTraits
{
    // ────────────────────────────────────────
    // 설정 UI
    // ────────────────────────────────────────
    public static class RangedDamageFactorTraitsSettingsUI
    {
        private static Vector2 scrollPosition;
        /// <summary>
        /// Content height from the previous draw; it is 0 on the first frame, so the scroll region
        /// catches up one frame later.
        /// </summary>
        private static float scrollHeight;

        private const float SliderAbsMax = 1.0f;
        private const float SliderStep = 0.05f;  // 5% 단위

        // ── Draw ──
        // 스크롤 뷰 안에 슬라이더 4종 + DeveloperMode 체크박스 + Apply/Reset 버튼을 그린다.
        public static void Draw(Rect inRect)
        {
            var s = RangedDamageFactorTraitsMod.Settings;

            var viewRect = new Rect(0f, 0f, inRect.width - 16f, scrollHeight);
            Widgets.BeginScrollView(inRect, ref scrollPosition, viewRect);

            var listingRect = viewRect;
            listingRect.height = 99999f;

            var listing = new Listing_Standard();
            listing.Begin(listingRect);

            var statLabel = StatDefOf_Zalvilor.Zalvilor_RangedDamageFactor.LabelCap;
            DrawSection(listing, statLabel);

            DrawSliderSignedPercent(listing, "Zalvilor_RangedDamageFactorTraits_Settings_SliderPlusPlus",  statLabel, ref s.rangedPlusPlus,   0f,        SliderAbsMax, SliderStep);
            DrawSliderSignedPercent(listing, "Zalvilor_RangedDamageFactorTraits_Settings_SliderPlus",       statLabel, ref s.rangedPlus,       0f,        SliderAbsMax, SliderStep);
            // Minus sliders run from -1 to 0 and plus sliders from 0 to 1, so a value cannot cross
            // to the other sign through the UI.
            DrawSliderSignedPercent(listing, "Zalvilor_RangedDamageFactorTraits_Settings_SliderMinus",      statLabel, ref s.rangedMinus,      -SliderAbsMax, 0f,       SliderStep);
            DrawSliderSignedPercent(listing, "Zalvilor_RangedDamageFactorTraits_Settings_SliderMinusMinus",  statLabel, ref s.rangedMinusMinus, -SliderAbsMax, 0f,       SliderStep);

            listing.GapLine();

            listing.CheckboxLabeled(
                "Zalvilor_RangedDamageFactorTraits_Settings_DeveloperMode_Label".Translate(),
                ref s.developerMode,
                "Zalvilor_RangedDamageFactorTraits_Settings_DeveloperMode_Tooltip".Translate());

            listing.GapLine();

            if (listing.ButtonText("Zalvilor_RangedDamageFactorTraits_Settings_Apply_Label".Translate()))
            {
                TraitOffsetApplier.Apply();
            }

            if (listing.ButtonText("Zalvilor_RangedDamageFactorTraits_Settings_Reset_Label".Translate()))
            {
                // Reset sits behind a confirmation dialog; only on confirm are the fields restored
                // and then pushed to the trait, in that order so Apply sees the default values.
                Find.WindowStack.Add(Dialog_MessageBox.CreateConfirmation(
                    "Zalvilor_RangedDamageFactorTraits_Settings_ResetConfirm".Translate(),
                    delegate
                    {
                        s.ResetToDefaults();
                        TraitOffsetApplier.Apply();
                    },
                    destructive: true));
            }

            scrollHeight = listing.CurHeight;
            listing.End();

            Widgets.EndScrollView();
        }

        // ── Section / Slider ──
        // Section 헤더(Label) + 스탯 표시명 인자.
        // 스탯 표시명은 Draw 에서 한 번 구해 인자로 넘긴다.
        private static void DrawSection(Listing_Standard l, string statLabel)
        {
            l.Label("Zalvilor_RangedDamageFactorTraits_Settings_Section_Generic".Translate(statLabel));
        }

        private static void DrawSliderSignedPercent(
            Listing_Standard l, string keyTemplate, string statLabel,
            ref float v, float min, float max, float roundTo)
        {
            // Only a plus sign is added, because ToString already supplies the minus: 0.15 shows
            // as +15.0, -0.1 as -10.0 and 0 as +0.0.
            var sign = v >= 0f ? "+" : "";
            l.Label(keyTemplate.Translate(statLabel, sign + (v * 100f).ToString("F1")));
            // The final argument snaps the slider to multiples of roundTo, here 0.05, so values
            // move in 5 percent steps.
            v = Widgets.HorizontalSlider(
                l.GetRect(22f),
                v, min, max,
                false,
                null,
                null,
                null,
                roundTo);
            l.Gap(l.verticalSpacing);
        }
    }
}
