/*
 * Stand-in for the game's API (Verse.Log): writes each line to the console with its level; the
 * Once forms write a given key only the first time.
 */
using System;
using System.Collections.Generic;

namespace Verse
{
    // ────────────────────────────────────────
    // 게임 로그
    // ────────────────────────────────────────
    public static class Log
    {
        private static readonly HashSet<int> usedKeys = new HashSet<int>();

        public static void Message(string text) => Write("Message", text);

        public static void Warning(string text) => Write("Warning", text);

        public static void Error(string text) => Write("Error", text);

        public static void WarningOnce(string text, int key)
        {
            if (usedKeys.Add(key)) Warning(text);
        }

        public static void ErrorOnce(string text, int key)
        {
            if (usedKeys.Add(key)) Error(text);
        }

        private static void Write(string level, string text) => Console.WriteLine($"[{level}] {text}");
    }
}
