/*
 * Stand-in for the game's API (Verse): the def base class, the per-type def database the host
 * fills from the Defs XML, and the attribute that marks classes the host initializes after loading.
 */
using System;
using System.Collections.Generic;

namespace Verse
{
    // ────────────────────────────────────────
    // Def / DefDatabase
    // ────────────────────────────────────────
    public class Def
    {
        public string defName;
        public string label;

        public string LabelCap => string.IsNullOrEmpty(label) ? defName : char.ToUpperInvariant(label[0]) + label.Substring(1);
    }

    public static class DefDatabase<T> where T : Def
    {
        private static readonly Dictionary<string, T> defsByName = new Dictionary<string, T>();

        public static void Add(T def) => defsByName[def.defName] = def;

        public static T GetNamedSilentFail(string defName) =>
            defsByName.TryGetValue(defName, out var def) ? def : null;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class StaticConstructorOnStartup : Attribute
    {
    }
}
