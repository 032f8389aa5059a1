/*
 * xUnit tests that drive ObleRex through the GUI stub. Begin creates and starts an instance and
 * calls Set. Frame runs one OnGUI pass, optionally clicking one button, and returns what was
 * drawn. Messages draws a frame and keeps only the message texts. A click is seen in the frame
 * that draws its button, so tests click in one Frame and read the result in the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Soltemex;
using UnityEngine;
using Xunit;

namespace Soltemex.Tests {
    // Plays Unity's part as example/ does; the stand-in's GUI is static, so all tests stay in this class.
    public class ObleRexTests {
        /// <summary>
        /// Has one property and one public field, so the formatted text covers both kinds of
        /// member.
        /// </summary>
        public class Ping {
            public int Id { get; set; }
            public string Name;
        }

        /// <summary>
        /// The first two Set arguments are always true. The last three come from the parameters, in
        /// the same order.
        /// </summary>
        static ObleRex Begin(bool outFile = false, bool isNowEditor = true, bool onlyUseInEditor = true) {
            ObleRex rex = new ObleRex();
            rex.SendMessage("Awake");
            rex.SendMessage("Start");
            rex.Set(true, true, outFile, isNowEditor, onlyUseInEditor);
            return rex;
        }

        /// <summary>
        /// Returns a copy because the next Frame clears the shared GUI.drawn list.
        /// </summary>
        static List<string> Frame(ObleRex rex, string click = null) {
            GUI.drawn.Clear();
            GUI.click = click;
            rex.SendMessage("OnGUI");
            return new List<string>(GUI.drawn);
        }

        // The message texts on screen, without their "NONE HH:mm:ss ->" header.
        static List<string> Messages(ObleRex rex) {
            // Keeps only drawn strings that start with "NONE " and drops everything up to the
            // first newline. For example, "NONE 10:15:02 ->\nhello" becomes "hello".
            return Frame(rex).Where(x => x.StartsWith("NONE ")).Select(x => x.Substring(x.IndexOf('\n') + 1)).ToList();
        }

        [Fact]
        public void LogInfoIsDrawnInTheSoltemexDebugWindowUnderItsHeader() {
            ObleRex rex = Begin();
            rex.LogInfo("hello");
            rex.LogWarn("careful");
            rex.LogError("broken");
            List<string> drawn = Frame(rex);
            // Expects the first message to be drawn right after the window title, with its header
            // line first.
            Assert.Matches(@"^NONE \d\d:\d\d:\d\d ->\nhello$", drawn[drawn.IndexOf("SoltemexDebug") + 1]);
            // Expects all three levels to be shown in the order they were logged.
            Assert.Equal(new[] { "hello", "careful", "broken" }, Messages(rex));
        }

        [Fact]
        public void ConsoleGetsEachLevelByItsDebugCallAndNothingWhenOff() {
            ObleRex rex = Begin();
            // The stub's Debug writes to Console.Out, so it is captured here. The finally block
            // restores it even if logging throws.
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try {
                rex.LogInfo("a");
                rex.LogWarn("b");
                rex.LogError("c");
                rex.m_OutConsole = false;
                rex.LogInfo("d");
            } finally {
                Console.SetOut(old);
            }
            // Expects each message as a header line and a text line, with the stub's prefixes for
            // warning and error. Nothing is expected for "d", which was logged after console
            // output was turned off.
            Assert.Matches(@"^NONE \S+ ->\na\nWarning: NONE \S+ ->\nb\nError: NONE \S+ ->\nc\n$", output.ToString());
        }

        [Fact]
        public void ProtoMsgShowsItsTypeAndEachFieldsValue() {
            ObleRex rex = Begin();
            // The assertion expects the type-and-member text, not the object's ToString.
            rex.LogInfo(new Ping() { Id = 7, Name = "x" }, Enum_LogTag.NONE, true);
            Assert.Equal(new[] { "Ping\nId: 7\nName: x" }, Messages(rex));
        }

        [Fact]
        public void LogFileIsBesideAssetsInEditorElseInPersistentDataPath() {
            // Expects the editor file to sit in the folder that holds Assets, and the player file
            // in persistentDataPath.
            string editorFile = Path.GetFullPath(Application.dataPath + "/../SoltemexDebug.txt");
            string playerFile = Path.Combine(Application.persistentDataPath, "SoltemexDebug.txt");
            // Deleted first so that EndsWith checks a line written by this run.
            File.Delete(editorFile);
            File.Delete(playerFile);
            Begin(true).LogInfo("in editor");
            // Neither in the editor nor limited to it, so the log goes to the player path.
            Begin(true, false, false).LogInfo("in player");
            Assert.EndsWith("->\nin editor\n", File.ReadAllText(editorFile));
            Assert.EndsWith("->\nin player\n", File.ReadAllText(playerFile));
        }

        [Fact]
        public void OnlyUseInEditorOutsideTheEditorLogsNothing() {
            // Outside the editor but limited to it, so even an error is expected to be dropped.
            ObleRex rex = Begin(false, false, true);
            rex.LogError("hidden");
            Assert.Empty(Messages(rex));
        }

        [Fact]
        public void LevelTogglesHideOnlyTheirLevelFoldHidesTheWindowAndClearEmptiesIt() {
            ObleRex rex = Begin();
            rex.LogInfo("i");
            rex.LogWarn("w");
            rex.LogError("e");
            // Clicking "Set" opens the settings, which the next frame shows as "Setting".
            Frame(rex, "Set");
            Assert.Contains("Setting", Frame(rex));
            string[][] shown = { new[] { "w", "e" }, new[] { "i", "e" }, new[] { "i", "w" } };
            string[] toggles = { "Info", "Warn", "Error" };
            // Each toggle is clicked once to hide its level, checked, then clicked again to
            // restore it before the next toggle. When i is 1, "Warn" hides "w", leaving "i" and
            // "e".
            for (int i = 0; i < 3; i++) {
                Frame(rex, toggles[i]);
                Assert.Equal(shown[i], Messages(rex));
                Frame(rex, toggles[i]);
            }
            // "H" folds the window, so the next frame lacks the title and draws only an "S"
            // button. Clicking "S" unfolds it again.
            Frame(rex, "H");
            List<string> folded = Frame(rex);
            Assert.DoesNotContain("SoltemexDebug", folded);
            Assert.Contains("S", folded);
            Frame(rex, "S");
            Frame(rex, "Clear");
            List<string> cleared = Frame(rex);
            Assert.Contains("SoltemexDebug", cleared);
            Assert.Empty(Messages(rex));
        }

        [Fact]
        public void ReceiveMsgStopsAndResumesTakingLogs() {
            ObleRex rex = Begin();
            Frame(rex, "Set");
            // The first click stops taking logs, and the second click resumes.
            Frame(rex, "ReceiveMsg");
            rex.LogInfo("lost");
            Frame(rex, "ReceiveMsg");
            rex.LogInfo("kept");
            Assert.Equal(new[] { "kept" }, Messages(rex));
        }

        [Fact]
        public void AddActionInEditorAddsAButtonAndOneOfTheSameNameReplacesIt() {
            ObleRex rex = Begin();
            rex.AddAction(new ObleRex.ExtenActionConfig() { name = "Go", action = (x) => rex.LogInfo("old") });
            rex.AddAction(new ObleRex.ExtenActionConfig() { name = "Go", action = (x) => rex.LogInfo("new") });
            Frame(rex, "Set");
            // Expects exactly one "Go" button in that frame. The click runs the second action,
            // which replaced the first.
            Assert.Single(Frame(rex, "Go"), "Go");
            Assert.Equal(new[] { "new" }, Messages(rex));
        }

        [Fact]
        public void CapsDropTheOldestByTimeOrTheOldestOfTheLevel() {
            ObleRex byTime = Begin();
            // Logs 301 messages, from i0 to i300. The cap of 300 is expected to drop i0, leaving
            // i1 first.
            for (int i = 0; i <= 300; i++) {
                byTime.LogInfo("i" + i);
            }
            List<string> kept = Messages(byTime);
            Assert.Equal(300, kept.Count);
            Assert.Equal("i1", kept[0]);

            ObleRex byLevel = Begin();
            Frame(byLevel, "Set");
            // With DeleteByTime toggled, the cap is expected to apply per level. One info and 101
            // warnings keep "info" plus w1 to w100, which is 101 messages: only w0, the oldest
            // warning, is dropped.
            Frame(byLevel, "DeleteByTime");
            byLevel.LogInfo("info");
            for (int i = 0; i <= 100; i++) {
                byLevel.LogWarn("w" + i);
            }
            kept = Messages(byLevel);
            Assert.Equal(101, kept.Count);
            Assert.Equal(new[] { "info", "w1" }, kept.Take(2));
        }
    }
}
