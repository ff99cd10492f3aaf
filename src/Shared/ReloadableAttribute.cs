using System;

namespace Zalvilor.Shared
{
    // ────────────────────────────────────────
    // hot reload 대상 표시용 마커
    // ────────────────────────────────────────
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method)]
    internal sealed class ReloadableAttribute : Attribute
    {
    }
}
