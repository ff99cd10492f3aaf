/*
 * Stand-in for the game's API (LudeonTK): the attribute that lists a static method in the
 * developer menu. The host finds the methods by it and runs them by name.
 */
using System;

namespace LudeonTK
{
    // ────────────────────────────────────────
    // Dev Actions 메뉴 항목
    // ────────────────────────────────────────
    public enum DebugActionType
    {
        Action
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class DebugActionAttribute : Attribute
    {
        public string category;
        public string name;
        public DebugActionType actionType;

        public DebugActionAttribute(string category = null, string name = null)
        {
            this.category = category;
            this.name = name;
        }
    }
}
