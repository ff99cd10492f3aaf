/*
 * Copies the four settings values into the stat offsets of the trait definition, so pawns with
 * each degree get the matching bonus or penalty to the ranged damage stat. Apply runs once from
 * the static constructor at startup and again from the settings screen's Apply and Reset actions.
 * Each entry is written only when both its list index and its degree match the definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvilor.RangedDamageFactor;
using Zalvilor.Shared;
using Verse;
using RimWorld;

namespace Zalvilor.RangedDamageFactorTraits
{
    // ────────────────────────────────────────
    // TraitStat 적용
    // 4종 trait(++/+/-/--) offset 을 cross-mod StatDef(Zalvilor_RangedDamageFactor — RangedDamageFactor 모드 소유)
    // 로 매핑한다.
    // ────────────────────────────────────────
    [StaticConstructorOnStartup]
    public static class TraitOffsetApplier
    {
        // 시작 시 1회 적용
        static TraitOffsetApplier()
        {
            // StaticConstructorOnStartup runs this after definitions are loaded, so saved settings
            // reach the trait before play.
            Apply();
        }

        // ── 4단계 인덱스 / degree / delegate 1쌍 ──
        // Settings 의 trait 별 stat offset 4종을 Zalvilor_RangedDamageFactorOffset 정의의
        // degreeDatas[idx] (degree=dbDegree) 의 statOffsets 에 StatModifier 로 인라인.
        private static readonly (int idx, int dbDegree, Func<RangedDamageFactorTraitsSettings, float> pick)[] entries =
            new (int, int, Func<RangedDamageFactorTraitsSettings, float>)[]
            {
                (0,  2, s => s.rangedPlusPlus),
                (1,  1, s => s.rangedPlus),
                (2, -1, s => s.rangedMinus),
                (3, -2, s => s.rangedMinusMinus),
            };

        private const string TraitDefName = "Zalvilor_RangedDamageFactorOffset";

        // ── Apply ──
        // 설정값을 TraitDef 의 statOffsets 에 반영. 기존 modifier 는 값만 갱신, 없으면 추가.
        [Reloadable]
        public static void Apply()
        {
            var s = RangedDamageFactorTraitsMod.Settings;
            // Settings is set in the mod constructor; if Apply runs before that, it writes
            // nothing.
            if (s == null) { MyLog.Warning("Settings not ready, skipping Apply"); return; }

            var td = DefDatabase<TraitDef>.GetNamedSilentFail(TraitDefName);
            if (td == null) { MyLog.Error($"TraitDef not found: {TraitDefName}"); return; }

            // stat 정의는 RangedDamageFactor 모드 소유 — cross-mod 정의
            var stat = StatDefOf_Zalvilor.Zalvilor_RangedDamageFactor;
            if (stat == null) { MyLog.Error("StatDef not resolved: Zalvilor_RangedDamageFactor"); return; }

            // ── 각 (idx, degree, delegate) 쌍 처리 ──
            foreach (var (idx, dbDegree, pick) in entries)
            {
                // A missing or short degree list, or a degree that differs from the expected one,
                // skips only that entry; the others are still written.
                if (td.degreeDatas == null || idx >= td.degreeDatas.Count)
                {
                    MyLog.Error($"{TraitDefName}: degreeDatas index out of range: {idx}");
                    continue;
                }

                var d = td.degreeDatas[idx];
                if (d.degree != dbDegree)
                {
                    MyLog.Error($"{TraitDefName}: degreeDatas[{idx}].degree mismatch: expected {dbDegree}, got {d.degree}");
                    continue;
                }

                if (d.statOffsets == null) d.statOffsets = new List<StatModifier>();

                // 설정값을 offset 으로 (delegate 가 곧 미러 목표값)
                var newOffset = pick(s);

                // Only the first modifier for this stat is updated in place; if none exists one is
                // added, so repeated Apply calls do not add another. For example, rangedPlus at
                // 0.15 sets the modifier on degreeDatas[1] to 0.15.
                var existing = d.statOffsets.FirstOrDefault(m => m.stat == stat);
                if (existing != null) existing.value = newOffset;
                else d.statOffsets.Add(new StatModifier { stat = stat, value = newOffset });
            }

            MyLog.Message($"[TEST](apply-trait-offsets) return => ranged: {s.rangedPlusPlus:F4}/{s.rangedPlus:F4}/{s.rangedMinus:F4}/{s.rangedMinusMinus:F4}");
        }
    }
}
