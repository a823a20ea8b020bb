/*
 * Checks the mod's load-time setup and config defaults, and the save, list, load and delete flows
 * for schematic files, which are gzip-compressed JSON named after the schematic. Each test drives
 * input through the session, then inspects chat lines, recorded draws, the log, the manager's
 * state and the files in the schematics folder.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json.Linq;
using Terramatica.Config;
using Terramatica.Controls;
using Terramatica.Managers;
using Terraria;
using Terraria.ModLoader;
using Terraria.ModLoader.Config;
using Xunit;

namespace Terramatica.Tests;

public class SchematicFileTests : HostTest
{
    [Fact]
    public void Load_MakesTheSchematicsFolderAndRegistersTheKeybinds()
    {
        Assert.True(Directory.Exists(SchematicsFolder));
        ModKeybind[] keybinds = { KeybindSystem.ToggleSchematicUIMode, KeybindSystem.SetSelectionKey, KeybindSystem.UnloadSchematicKey, KeybindSystem.AnchorSchematicKey, KeybindSystem.CycleAnchorKey };
        Assert.Equal(new[] { "OemQuestion", "OemComma", "OemQuotes", "Mouse3", "OemPeriod" }, keybinds.Select(keybind => keybind.Key));
    }

    [Fact]
    public void Config_DefaultsResolveToItemIds()
    {
        TerramaticaConfig config = ModContent.GetInstance<TerramaticaConfig>();
        Assert.Equal(ConfigScope.ClientSide, config.Mode);
        Assert.Equal(new[] { 2, 3, 133, 176, 62 }, config.TileBlacklist.Select(item => item.Type));
        Assert.Equal(new[] { 30 }, config.WallBlacklist.Select(item => item.Type));
        Assert.False(config.AutoUnloadOnSchematicMenuOpen);
    }

    [Fact]
    public void Save_WritesTilesAndWallsRelativeToTheTopLeftLeavingOutTheBlacklist()
    {
        Session.Run("tile 10 10 30", "tile 11 10 0", "tile 10 11 5", "wall 11 11 4", "wall 10 11 16");
        Main.tile[10, 10].TileFrameX = 18;
        // The corners are given bottom-right first, yet the saved size is 2x2 and positions are
        // measured from the top-left (10,10), so corner order does not matter.
        SaveArea("house", 11, 11, 10, 10);

        JObject saved;
        using (GZipStream gzip = new GZipStream(File.OpenRead(Path.Combine(SchematicsFolder, "house.gz")), CompressionMode.Decompress))
            saved = JObject.Parse(new StreamReader(gzip).ReadToEnd());
        Assert.Equal(2, (int)saved["Width"]);
        Assert.Equal(2, (int)saved["Height"]);
        // Only the type 30 tile at (10,10) is kept, at (0,0) with the frame X set above, and only
        // wall 4 is kept, at (1,1). The tiles of types 0 and 5 and the wall of type 16 are left
        // out.
        JToken tile = Assert.Single(saved["Tiles"]);
        Assert.Equal((30, 0, 0, 18), ((int)tile["TileType"], (int)tile["Position"]["X"], (int)tile["Position"]["Y"], (int)tile["FrameX"]));
        JToken wall = Assert.Single(saved["Walls"]);
        Assert.Equal((4, 1, 1), ((int)wall["WallType"], (int)wall["Position"]["X"], (int)wall["Position"]["Y"]));

        Assert.Equal("Schematic saved: house", LastChat);
        // A successful save clears the selection and closes the panel.
        Assert.Null(SchematicManager.SelectionStart);
        Assert.False(Drew("Save Schematic"));
    }

    [Fact]
    public void SavePanel_IgnoresABlankNameAndCancelDropsTheSelection()
    {
        // No name is typed, so the click on Save writes nothing and the panel stays open.
        Session.Run(Cursor(1, 1), "key OemComma", Cursor(2, 2), "key OemComma", SaveButton, "click");
        Assert.True(Drew("Save Schematic"));

        Session.Run(CancelButton, "click");
        Assert.False(Drew("Save Schematic"));
        Assert.Null(SchematicManager.SelectionStart);
        Assert.Null(SchematicManager.SelectionEnd);
        Assert.Empty(Directory.GetFiles(SchematicsFolder));
    }

    [Fact]
    public void Save_WithACornerMissingSaysSo()
    {
        // The unload key drops the selection while the panel stays open with a typed name, so Save
        // reports the missing corner and writes no file.
        Session.Run(Cursor(1, 1), "key OemComma", Cursor(2, 2), "key OemComma", "type lost", "key OemQuotes", SaveButton, "click");
        Assert.Equal("Set both positions before saving a schematic.", LastChat);
        Assert.Empty(Directory.GetFiles(SchematicsFolder));
    }

    [Fact]
    public void List_ShowsSavedNamesClosesAndStaysShutOverTheSavePanel()
    {
        SaveArea("alpha", 1, 1, 2, 2);
        Session.Run("key OemQuestion");
        Assert.True(Drew("Schematics"));
        Assert.True(Drew("alpha"));
        // Rows show the name without its .gz extension.
        Assert.False(Drew("alpha.gz"));

        Session.Run(ListClose, "click");
        Assert.False(Drew("Schematics"));

        // While the save panel is open, the list key does not open the list.
        Session.Run(Cursor(1, 1), "key OemComma", "key OemComma", "key OemQuestion");
        Assert.False(Drew("Schematics"));
        Assert.True(Drew("Save Schematic"));
    }

    [Fact]
    public void List_UnloadsTheSchematicOnOpenWhenConfigured()
    {
        LoadArea("alpha", 1, 1, 2, 2);
        // Set after the load, so the next opening of the list unloads the schematic.
        ModContent.GetInstance<TerramaticaConfig>().AutoUnloadOnSchematicMenuOpen = true;
        Session.Run("key OemQuestion");
        Assert.Null(SchematicManager.ActiveSchematic);
    }

    [Fact]
    public void ClickOnARow_LoadsThatSchematicAndClosesTheList()
    {
        LoadArea("alpha", 1, 1, 2, 2);
        Assert.Equal("alpha", SchematicManager.ActiveSchematic.Name);
        // The log names the file with its .gz extension, while the schematic's name has none.
        Assert.Contains(Log.GetEvents(), logged => logged.RenderedMessage == "Loaded schematic: alpha.gz");
        Assert.False(Drew("Schematics"));
    }

    [Fact]
    public void DeleteButton_DeletesAndLeavesTheRefreshedListOpen()
    {
        SaveArea("alpha", 1, 1, 2, 2);
        SaveArea("beta", 1, 1, 2, 2);
        Session.Run("key OemQuestion");
        Session.Run(Row("alpha", deleteButton: true), "click");

        Assert.Equal("Schematic deleted: alpha", LastChat);
        Assert.False(File.Exists(Path.Combine(SchematicsFolder, "alpha.gz")));
        Assert.True(Drew("Schematics"));
        Assert.False(Drew("alpha"));
        Assert.Null(SchematicManager.ActiveSchematic);

        // The file is removed while the list stays open, so the beta row is still drawn, but its
        // delete fails and says so in chat.
        File.Delete(Path.Combine(SchematicsFolder, "beta.gz"));
        Session.Run(Row("beta", deleteButton: true), "click");
        Assert.Equal("Could not delete schematic: beta", LastChat);
    }
}
