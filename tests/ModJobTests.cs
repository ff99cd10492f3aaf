/*
 * One test per job of the mod, each started the way the game starts it: the example host in
 * examples/Host runs as its own process on the repo's mod folders (or a copy with other trait
 * defs), is driven by its typed commands, and the results are read from its output and the
 * settings file. Then the error paths the jobs rest on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;
using Zalvilor.Shared;

namespace Zalvilor.RangedDamageFactorTraits.Tests
{
    // ────────────────────────────────────────
    // 모드 기능별 테스트
    // ────────────────────────────────────────
    public class ModJobTests
    {
        /// <summary>
        /// Runs the developer action whose name is "Test: trait stat offset".
        /// </summary>
        private const string Check = "debug Test: trait stat offset";
        /// <summary>
        /// The prefix the mod's own log lines carry, in front of the text after the level tag.
        /// </summary>
        private const string Prefix = "[Zalvilor.RangedDamageFactorTraits] ";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own config folder. The
        /// folder is created only when a settings file is saved or the host writes one, and
        /// ModRootWithTraitDefs derives its copy folder from this path.
        /// </summary>
        private readonly string settingsDir = Path.Combine(Path.GetTempPath(), "rdft-" + Guid.NewGuid().ToString("N"));

        // ── Jobs ──
        [Fact]
        public void ModStart_ReadsSavedSettingsWithDefaultsForAbsentKeys_InitLineOnlyWithDeveloperMode()
        {
            // No settings file exists yet, so every value is a default: +20, +10, -10 and -20
            // percent, with developer mode off. That is why the init message must be absent.
            var fresh = Run("settings");
            Assert.Contains("+20.0%", fresh);
            Assert.Contains("+10.0%", fresh);
            Assert.Contains("-10.0%", fresh);
            Assert.Contains("-20.0%", fresh);
            Assert.Contains("[ ] Developer mode", fresh);
            Assert.DoesNotContain("phase: initialized", fresh);

            // Only developerMode and rangedPlus are saved. The absent rangedPlusPlus must still
            // come back as its default of +20%.
            SaveSettings("<developerMode>True</developerMode><rangedPlus>0.3</rangedPlus>");
            var saved = Run("settings");
            Assert.Contains("[Message] " + Prefix + "[TEST](mod) called => phase: initialized", saved);
            Assert.Contains("+20.0%", saved);
            Assert.Contains("+30.0%", saved);
        }

        [Fact]
        public void StartupApply_WritesSettingsValuesOntoTheFourDegrees()
        {
            SaveSettings("<developerMode>True</developerMode><rangedPlusPlus>0.45</rangedPlusPlus><rangedPlus>0.05</rangedPlus>"
                + "<rangedMinus>-0.15</rangedMinus><rangedMinusMinus>-0.9</rangedMinusMinus>");
            var output = Run(Check);
            // Each degree's expected offset must equal the saved value and the value actually on
            // the def.
            foreach (var (trait, degree, value) in new[] { ("ranged++", 2, "0.4500"), ("ranged+", 1, "0.0500"), ("ranged-", -1, "-0.1500"), ("ranged--", -2, "-0.9000") })
                Assert.Contains($"trait: {trait}, degree: {degree}, expected: {value}, defOffset: {value}, ok: True", output);
        }

        [Fact]
        public void SettingsScreen_SlidersClampAndSnap_ApplyPushes_ResetOnlyOnConfirm()
        {
            // The commands, in order: check 0 turns developer mode on. slider 0 0.33 must show
            // +35.0%. slider 2 0.5 must be held at +0.0% for ranged-. Apply pushes the values, and
            // the first check sees them. The first Reset is cancelled. The second Reset leaves its
            // dialog open while a check runs. confirm then resets, check 0 toggles the developer
            // checkbox again, and the last check runs.
            var output = Run("check 0", "slider 0 0.33", "slider 2 0.5", "click Apply", Check,
                "click Reset", "cancel", "click Reset", Check, "confirm", "check 0", Check);
            // Split on "result: ": piece 0 runs up to the first check's result. Piece 1 holds the
            // dialog and the check made while it was open, which still sees 0.35. Piece 2 holds
            // the check after confirm, which sees the defaults. Piece 3 is the last result.
            var checks = output.Split("result: ");
            Assert.Contains("ranged++ Ranged damage factor: +35.0%", output);
            Assert.Contains("ranged- Ranged damage factor: +0.0%", output);
            Assert.Contains("degree: 2, expected: 0.3500, defOffset: 0.3500, ok: True", checks[0]);
            Assert.Contains("degree: -1, expected: 0.0000, defOffset: 0.0000, ok: True", checks[0]);
            Assert.Contains("<dialog: Reset all values to their defaults and apply them?>", checks[1]);
            Assert.Contains("degree: 2, expected: 0.3500, defOffset: 0.3500, ok: True", checks[1]);
            Assert.Contains("degree: 2, expected: 0.2000, defOffset: 0.2000, ok: True", checks[2]);
            Assert.Contains("degree: -1, expected: -0.1000, defOffset: -0.1000, ok: True", checks[2]);
            Assert.StartsWith("PASS", checks[3]);
        }

        [Fact]
        public void Persistence_CloseWritesTheFile_NextStartReadsItBack()
        {
            // close writes the file. Single also asserts that the settings folder holds exactly
            // one file.
            Run("slider 1 0.5", "check 0", "close");
            Assert.Contains("<rangedPlus>0.5</rangedPlus>", File.ReadAllText(Directory.GetFiles(settingsDir).Single()));
            var output = Run("settings");
            Assert.Contains("ranged+ Ranged damage factor: +50.0%", output);
            Assert.Contains("[x] Developer mode", output);
        }

        [Fact]
        public void DeveloperCheck_PassAfterStart_FailAfterSliderWithoutApply()
        {
            // check 0 turns developer mode on so result lines print. Piece 1 starts with the first
            // check's PASS, then shows the slider moved to 0.5 without Apply, so the def still
            // holds 0.1. Piece 2 is that second check's FAIL.
            var checks = Run("check 0", Check, "slider 1 0.5", Check).Split("result: ");
            Assert.StartsWith("PASS", checks[1]);
            Assert.Contains("trait: ranged+, degree: 1, expected: 0.5000, defOffset: 0.1000, ok: False", checks[1]);
            Assert.StartsWith("FAIL", checks[2]);
        }

        // A missing trait also covers the error path of Apply and of the check.
        [Fact]
        public void Logging_ErrorsAlwaysShow_MessagesOnlyInDeveloperModeAndPrefixed()
        {
            // The trait defs are empty, so Apply and the check must log errors. Cutting the output
            // at the first "[x] Developer mode" keeps only what came before developer mode was
            // turned on, where no message may appear. Carriage returns are removed so the line
            // ending compares the same on Windows.
            var output = RunIn(ModRootWithTraitDefs(""), "click Apply", Check, "check 0", Check);
            var beforeDeveloperMode = output.Substring(0, output.IndexOf("[x] Developer mode"));
            Assert.Contains("[Error] " + Prefix + "TraitDef not found: Zalvilor_RangedDamageFactorOffset", beforeDeveloperMode);
            Assert.Contains("[Error] " + Prefix + "TraitStatTest: Zalvilor_RangedDamageFactorOffset not found", beforeDeveloperMode);
            Assert.DoesNotContain("[Message]", beforeDeveloperMode);
            Assert.EndsWith("[Message] " + Prefix + "[TEST](trait-stat) return => result: FAIL\n", output.Replace("\r", ""));
        }

        // ── Error paths ──
        [Theory]
        [InlineData("2,1,-1", "degreeDatas index out of range: 3", "degreeDatas index 3 out of range", "ranged-, degree: -1,")]
        [InlineData("2,5,-1,-2", "degreeDatas[1].degree mismatch: expected 1, got 5", "degreeDatas[1].degree mismatch: expected 1, got 5", "ranged--, degree: -2,")]
        public void BadDegreeList_LogsTheEntryAndStillWritesTheRest(string degrees, string applyError, string checkError, string laterEntry)
        {
            // Each degree becomes an <li> entry labelled "d". "2,1,-1" gives three entries, so the
            // fourth degree's index 3 is out of range. "2,5,-1,-2" gives entry 1 the degree 5
            // where 1 is expected.
            var list = string.Concat(degrees.Split(',').Select(d => $"<li><label>d</label><degree>{d}</degree></li>"));
            SaveSettings("<developerMode>True</developerMode>");
            // The errors must name the bad entry, while ranged++ still checks out and the later
            // entry in laterEntry is still reported.
            var output = RunIn(ModRootWithTraitDefs($"<TraitDef><defName>Zalvilor_RangedDamageFactorOffset</defName><degreeDatas>{list}</degreeDatas></TraitDef>"), Check);
            Assert.Contains("[Error] " + Prefix + "Zalvilor_RangedDamageFactorOffset: " + applyError, output);
            Assert.Contains("[Error] " + Prefix + "TraitStatTest: Zalvilor_RangedDamageFactorOffset: " + checkError, output);
            Assert.Contains("ranged++, degree: 2, expected: 0.2000, defOffset: 0.2000, ok: True", output);
            Assert.Contains(laterEntry, output);
            Assert.Contains("result: FAIL", output);
        }

        [Fact]
        public void MyLog_DropsMessageBeforeInit_WarnsWithoutPrefix()
        {
            // Runs MyLog in the test process, not through the host, and catches its console
            // output. The original writer is restored in finally even if a call throws. Before
            // init, the message must be dropped and the warning must have no prefix.
            var captured = new StringWriter();
            var console = Console.Out;
            Console.SetOut(captured);
            try
            {
                MyLog.Message("early message");
                MyLog.Warning("early warning");
            }
            finally { Console.SetOut(console); }
            Assert.Equal("[Warning] early warning", captured.ToString().Trim());
        }

        // ── Helpers ──
        private static string Metadata(string key) =>
            typeof(ModJobTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == key).Value;

        /// <summary>
        /// Runs against the repo's own mod folders, whose path comes from the test assembly's
        /// metadata.
        /// </summary>
        private string Run(params string[] commands) => RunIn(Metadata("RepoRoot"), commands);

        // Starts the host in modRoot with the test's settings folder and feeds it the commands.
        private string RunIn(string modRoot, params string[] commands)
        {
            // The host resolves its mod folders ("." and "stubs/RangedDamageFactor") from the
            // working directory, so modRoot decides which mods and defs it loads. settingsDir
            // becomes its config folder.
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = modRoot, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Metadata("HostDll"));
            start.ArgumentList.Add(settingsDir);
            using var host = Process.Start(start);
            // All commands are written at once, ending with quit, and input is then closed so the
            // host can't wait forever. Output is read to the end before WaitForExit, so a full
            // output pipe can't block the host.
            foreach (var command in commands.Append("quit")) host.StandardInput.WriteLine(command);
            host.StandardInput.Close();
            var output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }

        private void SaveSettings(string values)
        {
            Directory.CreateDirectory(settingsDir);
            // The name follows the host's settings path pattern, Mod_{PackageId}_{class name}.xml,
            // so the host reads this file at start.
            File.WriteAllText(Path.Combine(settingsDir, "Mod_Zalvilor.RangedDamageFactorTraits_RangedDamageFactorTraitsMod.xml"),
                $"<ModSettings>{values}</ModSettings>");
        }

        // A copy of the mod folders whose Defs hold only the given trait defs.
        private string ModRootWithTraitDefs(string traitDefs)
        {
            // The copy includes the mod's About, Languages and Assemblies, plus the other mod's
            // About and Defs, but not the repo's Defs. The only trait defs are therefore the ones
            // written to Traits.xml below.
            var root = settingsDir + "-mods";
            var repo = Metadata("RepoRoot");
            foreach (var dir in new[] { "About", "Languages", "Assemblies", "stubs/RangedDamageFactor/About", "stubs/RangedDamageFactor/Defs" })
                foreach (var file in Directory.GetFiles(Path.Combine(repo, dir), "*", SearchOption.AllDirectories))
                {
                    var target = Path.Combine(root, Path.GetRelativePath(repo, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
            Directory.CreateDirectory(Path.Combine(root, "Defs"));
            File.WriteAllText(Path.Combine(root, "Defs", "Traits.xml"), $"<Defs>{traitDefs}</Defs>");
            return root;
        }
    }
}
