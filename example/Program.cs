// Plays Unity's part for ObleRex: creates it, sends it Awake and Start, then draws frames with OnGUI.
using System;
using System.IO;
using Soltemex;
using UnityEngine;

// Sends Awake then Start by name, as Unity would, because nothing else calls them in this program.
ObleRex rex = new ObleRex();
rex.SendMessage("Awake");
rex.SendMessage("Start");
rex.Set(true, true, true, true);
// Clears the previous run's log so the file printed at the end holds only this run's lines.
// Deleting a missing file is not an error.
File.Delete(rex.LOG_FILE_PATH);

rex.LogInfo("the game started");
rex.LogWarn("the frame rate is low");
rex.LogError("the save failed");
rex.AddAction(new ObleRex.ExtenActionConfig() { name = "SayHi", action = (x) => { rex.LogInfo("hi from SayHi"); } });

// Each entry is one frame. Null means nothing is clicked, and any other string is the text of the
// button to click in that frame.
foreach (string click in new string[] { null, "Set", "SayHi", "Warn", null }) {
    // Emptied every frame, so the printed list shows only this frame's drawing.
    GUI.drawn.Clear();
    GUI.click = click;
    rex.SendMessage("OnGUI");
    // The newlines are replaced so each frame prints on a single console line.
    Console.WriteLine("--- frame, click " + (click ?? "none") + ": " + string.Join(" | ", GUI.drawn).Replace("\n", " "));
}

Console.WriteLine("--- log file " + Path.GetFullPath(rex.LOG_FILE_PATH) + ":");
Console.Write(File.ReadAllText(rex.LOG_FILE_PATH));
