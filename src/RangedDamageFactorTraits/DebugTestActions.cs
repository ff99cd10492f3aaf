/*
 * Provides a developer-menu check that the trait's stat offsets match the current settings values.
 * It walks the same four index, degree and setting entries that TraitOffsetApplier writes, looks
 * up the trait definition and the cross-mod stat, and compares each degree's offset with its
 * setting. Per-entry mismatches are logged as errors and mark the run failed, while the per-entry
 * and overall PASS or FAIL lines go through MyLog.Message, so they only appear when developer mode
 * is on.
 */
using System;
using System.Linq;
using Zalvilor.RangedDamageFactor;
using Zalvilor.Shared;
using LudeonTK;
using RimWorld;
using UnityEngine; // Mathf: float 비교 epsilon
using Verse;

namespace Zalvilor.RangedDamageFactorTraits
{
    // ────────────────────────────────────────
    // Debug 테스트 — Dev Actions 메뉴 (F12)
    //
    // 검증 대상: TraitDef.degreeDatas 의 stat offset 이
    // 설정값(RangedDamageFactorTraitsSettings) 과 일치하는지.
    //
    // [ReloadableAttribute] 는 DLL replace + hot reload 호환용
    // ────────────────────────────────────────
    public static class DebugTestActions
    {

        // 검증 대상 trait 4단계 — degree + 자기 인스턴스 읽기 delegate 1쌍으로 묶음
        private static readonly (int idx, int degree, string traitName, Func<RangedDamageFactorTraitsSettings, float> pick)[] entries = new (int, int, string, Func<RangedDamageFactorTraitsSettings, float>)[]
        {
            (0, 2,  "ranged++", s => s.rangedPlusPlus),
            (1, 1,  "ranged+",  s => s.rangedPlus),
            (2, -1, "ranged-",  s => s.rangedMinus),
            (3, -2, "ranged--", s => s.rangedMinusMinus),
        };

        private const string TraitDefName = "Zalvilor_RangedDamageFactorOffset";

        // ── trait stat offset vs 설정값 ──
        [Reloadable]
        [DebugAction("Zalvilor.RangedDamageFactorTraits", "Test: trait stat offset",
             actionType = DebugActionType.Action)]
        public static void TestTraitStatOffset()
        {
            var s = RangedDamageFactorTraitsMod.Settings;
            var pass = true;

            // GetNamedSilentFail returns null instead of logging, so the test reports its own
            // error and a FAIL result.
            var td = DefDatabase<TraitDef>.GetNamedSilentFail(TraitDefName);
            if (td == null)
            {
                MyLog.Error("TraitStatTest: Zalvilor_RangedDamageFactorOffset not found");
                MyLog.Message("[TEST](trait-stat) return => result: FAIL");
                return;
            }

            // cross-mod read — stat 정의는 RangedDamageFactor 모드 소유
            var stat = StatDefOf_Zalvilor.Zalvilor_RangedDamageFactor;
            if (stat == null)
            {
                MyLog.Error("TraitStatTest: stat not resolved: Zalvilor_RangedDamageFactor");
                MyLog.Message("[TEST](trait-stat) return => result: FAIL");
                return;
            }

            // Each entry is checked independently; an index or degree problem flags failure and
            // moves on so the remaining degrees are still reported.
            foreach (var (idx, degree, traitName, pick) in entries)
            {
                if (td.degreeDatas == null || idx >= td.degreeDatas.Count)
                {
                    MyLog.Error($"TraitStatTest: {TraitDefName}: degreeDatas index {idx} out of range");
                    pass = false;
                    continue;
                }
                var d = td.degreeDatas[idx];
                if (d.degree != degree)
                {
                    MyLog.Error($"TraitStatTest: {TraitDefName}: degreeDatas[{idx}].degree mismatch: expected {degree}, got {d.degree}");
                    pass = false;
                    continue;
                }

                // A null statOffsets list or no modifier for this stat leaves offset null, so
                // defVal falls back to 0 and the entry fails even if the setting happens to be 0.
                var offset      = d.statOffsets?.FirstOrDefault(m => m.stat == stat);
                var defVal      = offset?.value ?? 0f;
                var settingsVal = pick(s);
                // Floats are compared with a 0.0001 tolerance rather than equality; for example a
                // setting of 0.15 against a stored 0.15000001 passes, while 0.15 against 0.1502
                // fails.
                var ok          = offset != null && Mathf.Abs(defVal - settingsVal) < 0.0001f;
                pass &= ok;

                MyLog.Message($"[TEST](trait-stat) return => trait: {traitName}, degree: {degree}, expected: {settingsVal:F4}, defOffset: {defVal:F4}, ok: {ok}");
            }

            MyLog.Message($"[TEST](trait-stat) return => result: {(pass ? "PASS" : "FAIL")}");
        }
    }
}
