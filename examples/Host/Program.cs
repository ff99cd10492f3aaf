/*
 * Does the game's part for the mod on the stand-in in stubs/: run from the repo root, it loads the
 * mod folders, starts the mods the way the game does, and then reads commands from standard input
 * that draw the settings window as text, give it input, and run developer actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using LudeonTK;
using RimWorld;
using UnityEngine;
using Verse;

namespace Zalvilor.Host
{
    // ────────────────────────────────────────
    // 게임 역할 — 모드 로드 + 명령 입력
    // ────────────────────────────────────────
    public static class Program
    {
        // The other mod first, as its stat must exist for this one.
        private static readonly string[] ModFolders = { "stubs/RangedDamageFactor", "." };

        public static void Main(string[] args)
        {
            // The first argument sets the folder that settings files are read from and written to,
            // so each test can pass its own temporary folder and leave the repo's Config
            // untouched.
            GenFilePaths.ConfigFolderPath = args.Length > 0 ? args[0] : "Config";
            var (mods, types) = Start();
            // The base Mod.SettingsCategory returns an empty string, so the first mod that
            // overrides it with a non-empty name becomes the one whose settings window the
            // commands draw.
            var settingsMod = mods.FirstOrDefault(m => m.SettingsCategory() != "");
            // Collects every static method, public or not, that carries DebugActionAttribute, from
            // the stub assembly and from each loaded mod assembly.
            var debugActions = types
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (method: m, attribute: m.GetCustomAttribute<DebugActionAttribute>()))
                .Where(d => d.attribute != null)
                .ToList();

            string line;
            // Reads until standard input ends (ReadLine gives null) or a "quit" line arrives; each
            // line is trimmed first, so stray spaces around a command don't change its match.
            while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
            {
                // Split with a count of 3 keeps the value whole, so "slider 0 0.33" gives
                // ["slider", "0", "0.33"]. rest is everything after the first word and one space,
                // so "click Apply" gives "Apply" and "debug Test: trait stat offset" gives "Test:
                // trait stat offset". An empty line gives an empty first word and an empty rest,
                // which falls to the help line.
                var words = line.Split(' ', 3);
                var rest = line.Length > words[0].Length ? line.Substring(words[0].Length + 1) : "";
                switch (words[0])
                {
                    case "settings":
                        Draw(settingsMod);
                        break;
                    // The value is parsed with the invariant culture, so "0.33" reads the same on
                    // any machine locale. It is stored under the slider's draw index, and the next
                    // frame's HorizontalSlider picks it up.
                    case "slider" when words.Length == 3:
                        StubScreen.SliderInput[int.Parse(words[1])] = float.Parse(words[2], CultureInfo.InvariantCulture);
                        DrawWithInput(settingsMod);
                        break;
                    // The index counts only the checkboxes in draw order, so "check 0" is the
                    // first checkbox the window draws.
                    case "check" when words.Length == 2:
                        StubScreen.CheckboxToggles.Add(int.Parse(words[1]));
                        DrawWithInput(settingsMod);
                        break;
                    case "click":
                        // ButtonText returns true only for the button whose label equals this text
                        // exactly, during the next frame.
                        StubScreen.ButtonClick = rest;
                        DrawWithInput(settingsMod);
                        break;
                    case "confirm":
                    case "cancel":
                        // Answers the most recently added message box. The box is removed on both
                        // confirm and cancel, but only confirm runs its action. The window is then
                        // redrawn without input.
                        var dialog = Find.WindowStack.Windows.OfType<Dialog_MessageBox>().LastOrDefault();
                        if (dialog == null) { Console.WriteLine("no dialog open"); break; }
                        Find.WindowStack.Windows.Remove(dialog);
                        if (words[0] == "confirm") dialog.confirmedAction?.Invoke();
                        Draw(settingsMod);
                        break;
                    case "close":
                        // Only writes the settings, as closing the game's window would; the loop
                        // goes on, so later commands still work.
                        settingsMod.WriteSettings();
                        Console.WriteLine("settings window closed, settings written");
                        break;
                    // This guarded case has to stay above the plain "debug" case: a bare "debug"
                    // lists the actions, and anything after it is taken as an action name.
                    case "debug" when rest == "":
                        foreach (var (_, attribute) in debugActions) Console.WriteLine($"{attribute.category}: {attribute.name}");
                        break;
                    case "debug":
                        // Matches the name alone, not the category. When nothing matches,
                        // FirstOrDefault gives the default tuple, whose method is null.
                        var action = debugActions.FirstOrDefault(d => d.attribute.name == rest).method;
                        if (action == null) Console.WriteLine($"no debug action: {rest}");
                        else action.Invoke(null, null);
                        break;
                    default:
                        Console.WriteLine("commands: settings, slider N V, check N, click LABEL, confirm, cancel, close, debug [NAME], quit");
                        break;
                }
            }
        }

        // ── Start ──
        // The game's order: assemblies, Mod classes, defs, keyed strings, [DefOf] binding,
        // then [StaticConstructorOnStartup] classes.
        private static (List<Mod> mods, List<Type> types) Start()
        {
            var packs = new List<(ModContentPack pack, Assembly[] assemblies)>();
            foreach (var folder in ModFolders)
            {
                // An About.xml without a name or packageId element throws here, because Element
                // returns null.
                var about = XDocument.Load(Path.Combine(folder, "About", "About.xml")).Root;
                var assemblyDir = Path.Combine(folder, "Assemblies");
                // A folder with no Assemblies directory adds no code, only defs and keyed strings.
                // The DLLs are loaded by full path so the relative folder names don't depend on
                // how LoadFrom resolves them.
                var assemblies = Directory.Exists(assemblyDir)
                    ? Directory.GetFiles(assemblyDir, "*.dll").Select(p => Assembly.LoadFrom(Path.GetFullPath(p))).ToArray()
                    : new Assembly[0];
                packs.Add((new ModContentPack(folder, about.Element("name").Value, about.Element("packageId").Value), assemblies));
            }
            // Type lookups see the stub assembly that defines Mod first, then each mod's
            // assemblies in ModFolders order. Def element names, [DefOf] classes and startup
            // classes are all resolved from this list.
            var types = packs.SelectMany(p => p.assemblies).Prepend(typeof(Mod).Assembly).SelectMany(a => a.GetTypes()).ToList();

            var mods = new List<Mod>();
            // One instance of each concrete Mod subclass, built with its own pack as the
            // constructor argument. These constructors run before any def or keyed string is
            // loaded.
            foreach (var (pack, assemblies) in packs)
                foreach (var t in assemblies.SelectMany(a => a.GetTypes()).Where(t => t.IsSubclassOf(typeof(Mod)) && !t.IsAbstract))
                    mods.Add((Mod)Activator.CreateInstance(t, pack));

            // Packs are read in ModFolders order, so the other mod's StatDef is already in its
            // database before this mod's defs are read.
            foreach (var (pack, _) in packs)
            {
                foreach (var element in XmlElements(Path.Combine(pack.RootDir, "Defs")))
                {
                    // The element name picks the def class: a <TraitDef> element becomes a
                    // RimWorld.TraitDef. First throws if no Def subclass has that name.
                    // DefDatabase is reached by reflection because the type is only known at run
                    // time, and a repeated defName replaces the earlier def.
                    var defType = types.First(t => t.Name == element.Name.LocalName && t.IsSubclassOf(typeof(Def)));
                    typeof(DefDatabase<>).MakeGenericType(defType).GetMethod("Add").Invoke(null, new[] { ReadObject(defType, element) });
                }
                // Each element name becomes a key and its text becomes the translation; a later
                // file with the same key wins.
                foreach (var element in XmlElements(Path.Combine(pack.RootDir, "Languages", "English", "Keyed")))
                    Translator.Keyed[element.Name.LocalName] = element.Value;
            }

            // Each public static field of a [DefOf] class gets the def named like the field from
            // the database of the field's type. For example,
            // StatDefOf_Zalvilor.Zalvilor_RangedDamageFactor gets
            // DefDatabase<StatDef>.GetNamedSilentFail("Zalvilor_RangedDamageFactor"), which is
            // null when no such def was loaded.
            foreach (var t in types.Where(t => t.GetCustomAttribute<DefOfAttribute>() != null))
                foreach (var field in t.GetFields(BindingFlags.Static | BindingFlags.Public))
                    field.SetValue(null, typeof(DefDatabase<>).MakeGenericType(field.FieldType)
                        .GetMethod("GetNamedSilentFail").Invoke(null, new object[] { field.Name }));

            // Forces the static constructors to run now, after defs and [DefOf] fields are in
            // place, so startup code can read them. The runtime runs a static constructor at most
            // once, so a later first use doesn't run it again.
            foreach (var t in types.Where(t => t.GetCustomAttribute<StaticConstructorOnStartup>() != null))
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);

            return (mods, types);
        }

        // ── Defs / Keyed XML ──
        private static IEnumerable<XElement> XmlElements(string dir) =>
            Directory.Exists(dir)
                ? Directory.GetFiles(dir, "*.xml", SearchOption.AllDirectories).SelectMany(f => XDocument.Load(f).Root.Elements())
                : Enumerable.Empty<XElement>();

        // Fields by element name: text, numbers, lists of <li>, nested objects.
        private static object ReadObject(Type type, XElement element)
        {
            if (type == typeof(string)) return element.Value;
            // Covers the numeric fields: "-0.9" becomes a float and "2" becomes an int, parsed
            // without regard to the machine culture.
            if (type.IsPrimitive) return Convert.ChangeType(element.Value, type, CultureInfo.InvariantCulture);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                // A list is filled from its <li> children, each read as the list's element type;
                // other child elements are ignored.
                foreach (var li in element.Elements("li")) list.Add(ReadObject(type.GetGenericArguments()[0], li));
                return list;
            }
            // Any other type needs a parameterless constructor. Each child element sets the public
            // field with the same name, so a child with no matching field makes GetField return
            // null and SetValue throw.
            var obj = Activator.CreateInstance(type);
            foreach (var child in element.Elements())
            {
                var field = type.GetField(child.Name.LocalName);
                field.SetValue(obj, ReadObject(field.FieldType, child));
            }
            return obj;
        }

        // ── Settings window ──
        // A frame takes the pending input; what it changed shows in the frame after it.
        private static void DrawWithInput(Mod mod)
        {
            // The first frame takes the pending input, and EndFrame drops it. The second frame
            // draws the values the mod kept, with no input. For "slider 0 0.33", the first frame
            // hands 0.33 to slider 0 and the mod stores what the slider returns; the second frame
            // prints the stored value.
            DrawFrame(mod);
            Draw(mod);
        }

        private static void Draw(Mod mod)
        {
            DrawFrame(mod);
            Console.WriteLine($"== {mod.SettingsCategory()} ==");
            // Lines holds only what this frame drew, because BeginFrame clears it. Open message
            // boxes are listed after the widgets, since they are drawn on their own and not by the
            // mod.
            foreach (var line in StubScreen.Lines) Console.WriteLine("  " + line);
            foreach (var dialog in Find.WindowStack.Windows.OfType<Dialog_MessageBox>())
                Console.WriteLine($"  <dialog: {dialog.text}> (confirm / cancel)");
        }

        private static void DrawFrame(Mod mod)
        {
            StubScreen.BeginFrame();
            // A fixed 600 by 500 area stands in for the game's settings window.
            mod.DoSettingsWindowContents(new Rect(0f, 0f, 600f, 500f));
            StubScreen.EndFrame();
        }
    }
}
