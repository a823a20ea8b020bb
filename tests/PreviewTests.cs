/*
 * Checks selection and preview through recorded draws and chat lines: the selection rectangle, the
 * half-alpha preview of walls and tiles around the cursor, pinning with the anchor key, cycling
 * the nine anchors, and what the unload key or leaving the world drops. Each schematic is made by
 * placing tiles, then saving and loading an area through the base class helpers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Terramatica.Managers;
using Terramatica.Systems;
using Terraria;
using Terraria.ModLoader;
using Xunit;

namespace Terramatica.Tests;

public class PreviewTests : HostTest
{
    /// <summary>
    /// White times 0.5 truncates every channel, alpha too, to 127.
    /// </summary>
    private static readonly Color HalfAlpha = Color.White * 0.5f;

    /// <summary>
    /// The tests compare whole records, so position, size, one 16x16 frame and colour must all
    /// match.
    /// </summary>
    private static DrawCall WoodTileAt(int x, int y) => new DrawCall("Tiles_30", new Vector2(x, y), new Vector2(16, 16), new Rectangle(0, 0, 16, 16), HalfAlpha);

    [Fact]
    public void Selection_SetsTwoCornersWithALiveThenAFixedRectangleAndOpensTheSavePanel()
    {
        Main.playerInventory = true;
        Session.Run("mouse 160 160", "key OemComma");
        Assert.Equal("Position 1 set at (10, 10)", LastChat);
        Session.Run("mouse 200 192");
        // Tiles (10,10) to (12,12) inclusive span 3 tiles, so 48 pixels from 160. The cursor at
        // (200,192) is tile (12,12), and the live rectangle follows it before the second corner is
        // set.
        Assert.Contains(new DrawCall("MagicPixel", new Vector2(160, 160), new Vector2(48, 48), null, Color.LightCyan * 0.3f), Drawn);

        Session.Run("key OemComma");
        Assert.Equal("Position 2 set at (12, 12)", LastChat);
        Assert.Contains(new DrawCall("MagicPixel", new Vector2(160, 160), new Vector2(48, 48), null, Color.Gold * 0.3f), Drawn);
        Assert.True(Drew("Save Schematic"));
        Assert.False(Main.playerInventory);

        int lines = Main.chatLog.Count;
        // With both corners set, a third press makes no chat line and keeps the second corner.
        Session.Run("mouse 0 0", "key OemComma");
        Assert.Equal(lines, Main.chatLog.Count);
        Assert.Equal(new Point(12, 12), SchematicManager.SelectionEnd);
    }

    [Fact]
    public void Preview_DrawsWallsFirstOffsetThenTilesAtHalfAlphaAroundTheCursor()
    {
        Session.Run("tile 10 10 30", "wall 11 10 4");
        LoadArea("pair", 10, 10, 11, 10);
        Session.Run(Cursor(20, 20));

        // Center of a 2x1 schematic is its cell (1,0), so cell (0,0) lands on tile (19,20).
        int wall = Drawn.IndexOf(new DrawCall("Wall_4", new Vector2(312, 312), new Vector2(32, 32), new Rectangle(0, 0, 32, 32), HalfAlpha));
        int tile = Drawn.IndexOf(WoodTileAt(304, 320));
        // The wall in cell (1,0) lands on tile (20,20), pixel 320. It is drawn 8 pixels up and
        // left as a 32x32 frame, and it must come before the tile in the draw list.
        Assert.InRange(wall, 0, tile - 1);
    }

    [Fact]
    public void AnchorKey_PinsThePreviewAndUnpinsIt()
    {
        // With no schematic loaded, the anchor key writes no chat line.
        Session.Run("key Mouse3");
        Assert.Empty(Main.chatLog);

        // Pinned on Center, the 3x2 schematic keeps its place when the cursor moves and the anchor cycles.
        Session.Run("tile 10 10 30");
        LoadArea("wide", 10, 10, 12, 11);
        Session.Run(Cursor(20, 20), "key Mouse3");
        Assert.Equal("Schematic anchored.", LastChat);
        Session.Run("key OemPeriod", Cursor(30, 30));
        // Center put cell (1,1) on the cursor at (20,20), so cell (0,0) is at tile (19,19), pixel
        // 304. It stays there after the cycle and the move to (30,30).
        Assert.Contains(WoodTileAt(304, 304), Drawn);

        Session.Run("key Mouse3");
        Assert.Equal("Schematic unanchored.", LastChat);
        // Unpinned, it follows the cursor at (30,30) with the Middle Right anchor from the earlier
        // cycle. Cell (0,0) sits one row up at (30,29), pixel (480,464).
        Assert.Contains(WoodTileAt(480, 464), Drawn);

        int lines = Main.chatLog.Count;
        // With the list open, the anchor key neither writes nor pins.
        Session.Run("key OemQuestion", "key Mouse3");
        Assert.Equal(lines, Main.chatLog.Count);
        Assert.Null(SchematicManager.PlacedAnchorPoint);
    }

    [Fact]
    public void CycleKey_StepsThroughTheNineAnchorsAndWraps()
    {
        Session.Run("key OemPeriod");
        Assert.Empty(Main.chatLog);

        // A 3x2 schematic with its one tile in cell (0,0).
        Session.Run("tile 10 10 30");
        LoadArea("wide", 10, 10, 12, 11);
        Session.Run(Cursor(20, 20), "key OemPeriod");
        Assert.Equal("Anchor set to Middle Right", LastChat);
        Session.Run("key OemPeriod", "key OemPeriod", "key OemPeriod");
        Assert.Equal("Anchor set to Bottom Right", LastChat);
        // Bottom Right puts cell (0,0) on the cursor tile (20,20), pixel 320.
        Assert.Contains(WoodTileAt(320, 320), Drawn);

        Session.Run("key OemPeriod");
        Assert.Equal("Anchor set to Top Left", LastChat);
        // Top Left puts the last cell (2,1) on the cursor tile, so cell (0,0) is at (18,19).
        Assert.Contains(WoodTileAt(288, 304), Drawn);
        Session.Run("key OemPeriod", "key OemPeriod", "key OemPeriod", "key OemPeriod");
        Assert.Equal("Anchor set to Center", LastChat);
        Assert.Contains(WoodTileAt(304, 304), Drawn);
    }

    [Fact]
    public void UnloadKey_DropsTheSchematicTheSelectionAndTheAnchor()
    {
        Session.Run("tile 10 10 30");
        LoadArea("one", 10, 10, 10, 10);
        // Pinning and setting a first corner gives the unload key a selection and an anchor to
        // drop as well.
        Session.Run("key Mouse3", "key OemComma", "key OemQuotes");
        Assert.Equal("Schematic unloaded.", LastChat);
        Assert.Null(SchematicManager.ActiveSchematic);
        Assert.Null(SchematicManager.SelectionStart);
        Assert.Null(SchematicManager.PlacedAnchorPoint);
        Assert.Empty(Drawn.FindAll(call => call.What == "Tiles_30"));
    }

    [Fact]
    public void LeavingTheWorld_DropsEverythingAndClosesThePanels()
    {
        Session.Run("tile 10 10 30");
        LoadArea("one", 10, 10, 10, 10);
        Session.Run("key Mouse3", "key OemComma", "key OemComma");
        Assert.True(Drew("Save Schematic"));

        // Called directly as the world unload hook. The draw after it shows whether the save panel
        // is gone.
        ModContent.GetInstance<UISystem>().OnWorldUnload();
        Session.Run("draw");
        Assert.Null(SchematicManager.ActiveSchematic);
        Assert.Null(SchematicManager.SelectionStart);
        Assert.Null(SchematicManager.PlacedAnchorPoint);
        Assert.False(Drew("Save Schematic"));
        Session.Run("key OemQuestion");
        Assert.True(Drew("Schematics"));
    }
}
