/*
 * Stand-in for the game's API (Verse): the mod base class, its content pack and its settings,
 * which Scribe_Values writes to and reads from one XML file per mod class in the config folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

namespace Verse
{
    // ────────────────────────────────────────
    // Mod / ModContentPack
    // ────────────────────────────────────────
    public class ModContentPack
    {
        public string RootDir { get; }
        public string Name { get; }
        public string PackageId { get; }

        public ModContentPack(string rootDir, string name, string packageId)
        {
            RootDir = rootDir;
            Name = name;
            PackageId = packageId;
        }
    }

    public static class GenFilePaths
    {
        public static string ConfigFolderPath = "Config";
    }

    public abstract class Mod
    {
        private ModSettings modSettings;

        public ModContentPack Content { get; }

        protected Mod(ModContentPack content)
        {
            Content = content;
        }

        internal string SettingsFilePath =>
            Path.Combine(GenFilePaths.ConfigFolderPath, $"Mod_{Content.PackageId}_{GetType().Name}.xml");

        public T GetSettings<T>() where T : ModSettings, new()
        {
            if (modSettings == null)
            {
                modSettings = new T { Mod = this };
                if (File.Exists(SettingsFilePath))
                    Scribe.Run(LoadSaveMode.LoadingVars, XDocument.Load(SettingsFilePath).Root, modSettings);
            }
            return (T)modSettings;
        }

        public virtual string SettingsCategory() => "";

        public virtual void DoSettingsWindowContents(Rect inRect)
        {
        }

        public virtual void WriteSettings() => modSettings?.Write();
    }

    // ────────────────────────────────────────
    // ModSettings / Scribe
    // ────────────────────────────────────────
    public abstract class ModSettings
    {
        public Mod Mod { get; internal set; }

        public virtual void ExposeData()
        {
        }

        public void Write()
        {
            var root = new XElement("ModSettings");
            Scribe.Run(LoadSaveMode.Saving, root, this);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Mod.SettingsFilePath)));
            root.Save(Mod.SettingsFilePath);
        }
    }

    public enum LoadSaveMode
    {
        Inactive,
        Saving,
        LoadingVars
    }

    public static class Scribe
    {
        public static LoadSaveMode mode;
        internal static XElement curNode;

        internal static void Run(LoadSaveMode runMode, XElement node, ModSettings settings)
        {
            mode = runMode;
            curNode = node;
            try { settings.ExposeData(); }
            finally { mode = LoadSaveMode.Inactive; curNode = null; }
        }
    }

    public static class Scribe_Values
    {
        public static void Look<T>(ref T value, string label, T defaultValue = default)
        {
            if (Scribe.mode == LoadSaveMode.Saving)
            {
                // Every value is written here, even one equal to defaultValue. The game's
                // Scribe_Values.Look skips a value equal to its default unless forceSave is set,
                // and this stub has no forceSave parameter.
                Scribe.curNode.Add(new XElement(label, Convert.ToString(value, CultureInfo.InvariantCulture)));
            }
            else if (Scribe.mode == LoadSaveMode.LoadingVars)
            {
                var element = Scribe.curNode.Element(label);
                value = element == null
                    ? defaultValue
                    : (T)Convert.ChangeType(element.Value, typeof(T), CultureInfo.InvariantCulture);
            }
        }
    }
}
