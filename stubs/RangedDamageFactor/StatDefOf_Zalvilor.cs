/*
 * Stand-in for the separate RangedDamageFactor mod, which owns the stat. Its folder here holds
 * that mod's About and Defs; the host binds this field to the loaded StatDef by name.
 */
using RimWorld;

namespace Zalvilor.RangedDamageFactor
{
    // ────────────────────────────────────────
    // cross-mod StatDef 참조
    // ────────────────────────────────────────
    [DefOf]
    public static class StatDefOf_Zalvilor
    {
        public static StatDef Zalvilor_RangedDamageFactor;
    }
}
