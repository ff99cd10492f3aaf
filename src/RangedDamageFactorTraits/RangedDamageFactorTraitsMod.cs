/*
 * Serves as the mod's entry point: the constructor loads the saved settings into a static property
 * and configures logging, and drawing the settings screen is handed to
 * RangedDamageFactorTraitsSettingsUI.
 */
using Zalvilor.Shared;
using UnityEngine;
using Verse;

namespace Zalvilor.RangedDamageFactorTraits
{
    // ────────────────────────────────────────
    // Mod 진입점
    // ────────────────────────────────────────
    public class RangedDamageFactorTraitsMod : Mod
    {
        public static RangedDamageFactorTraitsSettings Settings { get; private set; }

        // ── ctor ──
        // Settings 인스턴스화 + MyLog 초기 설정.
        public RangedDamageFactorTraitsMod(ModContentPack content) : base(content)
        {
            // Settings must be assigned before MyLog.Init because the developer-mode delegate
            // reads it; the startup message below therefore prints only if the loaded settings
            // have developer mode on.
            Settings = GetSettings<RangedDamageFactorTraitsSettings>();

            // DeveloperMode 가 켜진 경우에만 Message 로그 출력
            MyLog.Init("[Zalvilor.RangedDamageFactorTraits] ",
                developerMode: () => Settings != null && Settings.developerMode);

            MyLog.Message("[TEST](mod) called => phase: initialized");
        }

        // ── SettingsCategory ──
        // RimWorld 옵션 메뉴 좌측 목록에 표시될 모드 이름.
        public override string SettingsCategory() => Content.Name;

        // ── DoSettingsWindowContents ──
        // 옵션 윈도우 내부 컨텐츠 그리기. UI 헬퍼에 위임.
        public override void DoSettingsWindowContents(Rect inRect)
        {
            RangedDamageFactorTraitsSettingsUI.Draw(inRect);
            base.DoSettingsWindowContents(inRect);
        }
    }
}
