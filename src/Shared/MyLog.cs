/*
 * Prefixes each log line with a tag set once through Init and forwards it to the game log. Message
 * output is gated: it is dropped before Init and, when a developer-mode delegate was given,
 * whenever that delegate returns false. Warning, WarningOnce, Error and ErrorOnce always reach the
 * log, using an empty prefix if Init has not yet run.
 */
using System;
using Verse;

namespace Zalvilor.Shared
{
    // ────────────────────────────────────────
    // 로그 헬퍼 — prefix 부착, Message 는 developerMode 조건부
    // ────────────────────────────────────────
    internal static class MyLog
    {
        /// <summary>
        /// Stays empty until Init, so early warnings and errors print without a tag.
        /// </summary>
        private static string _prefix = "";
        private static Func<bool> _developerMode;
        private static bool _initialized;

        public static void Init(string prefix, Func<bool> developerMode = null)
        {
            _prefix = prefix ?? "";
            _developerMode = developerMode;
            _initialized = true;
        }

        // Init 이전이거나 developerMode 가 꺼져 있으면 출력하지 않음
        public static void Message(string msg)
        {
            if (!_initialized) return;
            if (_developerMode != null && !_developerMode()) return;
            Log.Message(_prefix + msg);
        }

        public static void Warning(string msg)
        {
            Log.Warning(_prefix + msg);
        }

        public static void WarningOnce(string msg, int hash)
        {
            Log.WarningOnce(_prefix + msg, hash);
        }

        public static void Error(string msg)
        {
            Log.Error(_prefix + msg);
        }

        public static void ErrorOnce(string msg, int hash)
        {
            Log.ErrorOnce(_prefix + msg, hash);
        }
    }
}
