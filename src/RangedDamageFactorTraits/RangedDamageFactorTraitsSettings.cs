/*
 * Holds the four trait offset values and the developer-mode flag, persisting them through
 * ExposeData with the same default constants that ResetToDefaults uses. Changing a field here does
 * not touch the trait definition; the values only take effect when TraitOffsetApplier.Apply copies
 * them over.
 */
using Zalvilor.Shared;
using Verse;

namespace Zalvilor.RangedDamageFactorTraits
{
    // ────────────────────────────────────────
    // 모드 설정 — 원거리 데미지 보정 특성 4종 + DeveloperMode
    // ────────────────────────────────────────
    public class RangedDamageFactorTraitsSettings : ModSettings
    {
        /// <summary>
        /// Positive values raise and negative values lower the stat; the settings sliders keep the
        /// two plus fields within 0 to 1 and the two minus fields within -1 to 0.
        /// </summary>
        public float rangedPlusPlus = DefaultPlusPlus;
        public float rangedPlus = DefaultPlus;
        public float rangedMinus = DefaultMinus;
        public float rangedMinusMinus = DefaultMinusMinus;
        public bool developerMode = DefaultDeveloperMode;

        // ── ResetToDefaults ──
        // Settings UI 의 Reset 버튼으로 호출. 필드별 DefaultValue 상수를 컴파일타임 참조하여
        // ExposeData 의 "필드명 + magic number" 패턴을 일소한다.
        // ResetToDefaults 는 Dialog_MessageBox 의 onConfirm Action 으로 전달되어 메시지 박스와 분리.
        private const float DefaultPlusPlus      =  0.2f;
        private const float DefaultPlus          =  0.1f;
        private const float DefaultMinus         = -0.1f;
        private const float DefaultMinusMinus    = -0.2f;
        private const bool  DefaultDeveloperMode = false;

        public void ResetToDefaults()
        {
            rangedPlusPlus  = DefaultPlusPlus;
            rangedPlus      = DefaultPlus;
            rangedMinus     = DefaultMinus;
            rangedMinusMinus = DefaultMinusMinus;
            developerMode   = DefaultDeveloperMode;
        }

        // ── ExposeData ──
        // 직렬화/역직렬화 — ResetToDefaults 와 같은 DefaultValue 상수를 참조.
        public override void ExposeData()
        {
            base.ExposeData();
            // When a key is absent from the saved file, loading falls back to the matching
            // default, so a fresh install starts at +20, +10, -10 and -20 percent.
            Scribe_Values.Look(ref rangedPlusPlus,   "rangedPlusPlus",   DefaultPlusPlus);
            Scribe_Values.Look(ref rangedPlus,       "rangedPlus",       DefaultPlus);
            Scribe_Values.Look(ref rangedMinus,      "rangedMinus",      DefaultMinus);
            Scribe_Values.Look(ref rangedMinusMinus, "rangedMinusMinus", DefaultMinusMinus);
            Scribe_Values.Look(ref developerMode,    "developerMode",    DefaultDeveloperMode);
        }
    }
}
