/*
 * Stand-in for the game's API (Verse): keyed-string translation. The host fills Keyed from the
 * mods' Languages/English/Keyed files; a missing key translates to itself.
 */
using System.Collections.Generic;

namespace Verse
{
    // ────────────────────────────────────────
    // Keyed 번역
    // ────────────────────────────────────────
    public static class Translator
    {
        public static readonly Dictionary<string, string> Keyed = new Dictionary<string, string>();

        public static string Translate(this string key) =>
            Keyed.TryGetValue(key, out var text) ? text : key;

        public static string Translate(this string key, params object[] args) =>
            string.Format(key.Translate(), args);
    }
}
