/*
 * Stand-in for the game's API (RimWorld): the def classes the mod reads and writes, and the
 * attribute whose static fields the host binds to loaded defs by name.
 */
using System;
using System.Collections.Generic;
using Verse;

namespace RimWorld
{
    // ────────────────────────────────────────
    // Def 타입 — StatDef / TraitDef
    // ────────────────────────────────────────
    [AttributeUsage(AttributeTargets.Class)]
    public class DefOfAttribute : Attribute
    {
    }

    public class StatDef : Def
    {
    }

    public class TraitDef : Def
    {
        public List<TraitDegreeData> degreeDatas = new List<TraitDegreeData>();
    }

    public class TraitDegreeData
    {
        public string label;
        public int degree;
        public List<StatModifier> statOffsets;
    }

    public class StatModifier
    {
        public StatDef stat;
        public float value;
    }
}
