using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using Microsoft.Xna.Framework.Graphics;
using Terramatica.Managers;
using Terraria;
using Terraria.ModLoader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Terramatica.Tests;

/// <summary>
/// Each test loads the mod into a new world through the example's session, with an empty save
/// folder, and unloads it afterwards. The screen is the stand-in's 800x600 at world position 0, so a
/// tile's screen pixels are its coordinates times 16.
/// </summary>
public abstract class HostTest : IDisposable
{
    protected static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), $"terramatica-tests-{Environment.ProcessId}");
    protected static readonly string SchematicsFolder = Path.Combine(SaveFolder, "Terramatica", "Schematics");
    protected static readonly MemoryAppender Log = new MemoryAppender();

    // Where the panels' parts are on the screen.
    protected const string SaveButton = "mouse 350 330";
    protected const string CancelButton = "mouse 430 330";
    protected const string NameField = "mouse 300 278";
    protected const string ListClose = "mouse 575 75";
    protected const string Outside = "mouse 50 50";

    static HostTest()
    {
        BasicConfigurator.Configure(LogManager.GetRepository(typeof(HostTest).Assembly), Log);
    }

    protected HostTest()
    {
        if (Directory.Exists(SaveFolder))
            Directory.Delete(SaveFolder, true);
        Log.Clear();
        Session.Start(Path.Combine(SaveFolder, "Mods"));
        // The mod's statics outlive a reload here, unlike in the host, so the anchor type is reset.
        SchematicManager.CurrentAnchor = AnchorType.Center;
    }

    public void Dispose() => ModLoader.Unload();

    protected static string LastChat => Main.chatLog.Count > 0 ? Main.chatLog[^1].Text : null;

    protected static List<DrawCall> Drawn => Main.spriteBatch.Drawn;

    protected static bool Drew(string text) => Drawn.Any(call => call.What == $"\"{text}\"");

    protected static string Cursor(int tileX, int tileY) => $"mouse {tileX * 16 + 8} {tileY * 16 + 8}";

    /// <summary>The cursor on the list row of that name, or on the row's delete button.</summary>
    protected static string Row(string name, bool deleteButton = false) =>
        $"mouse {(deleteButton ? 550 : 300)} {Drawn.Single(call => call.What == $"\"{name}\"").Position.Y + 10}";

    protected static void SaveArea(string name, int x1, int y1, int x2, int y2) =>
        Session.Run(Cursor(x1, y1), "key OemComma", Cursor(x2, y2), "key OemComma", $"type {name}", SaveButton, "click");

    /// <summary>Saves the area, then loads it from the list.</summary>
    protected static void LoadArea(string name, int x1, int y1, int x2, int y2)
    {
        SaveArea(name, x1, y1, x2, y2);
        Session.Run("key OemQuestion");
        Session.Run(Row(name), "click");
    }
}
