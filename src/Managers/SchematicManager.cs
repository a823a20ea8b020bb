/*
 * Holds the shared static state for selecting, saving, loading and placing schematics, which the
 * renderer and UI read and change. A save walks the selected tile box, keeps each tile and wall
 * that the configured item lists do not exclude, and writes the result as gzip-compressed JSON. A
 * load reads such a file back into ActiveSchematic, and loading or unloading clears the placed
 * anchor so the preview follows the cursor again.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Terramatica.Schematics;
using Microsoft.Xna.Framework;
using Terraria;
using Terraria.ID;
using System.IO.Compression;
using Terraria.Localization;
using Terramatica.Config;
using Terraria.ModLoader;
using Terraria.ModLoader.Config;
using System.Linq;

namespace Terramatica.Managers
{
    public class SchematicManager
    {
        /// <summary>
        /// The folder sits beside ModLoader.ModPath rather than inside it; listing returns an empty
        /// list when it is missing.
        /// </summary>
        public static readonly string SchematicsPath = Path.Combine(ModLoader.ModPath, "..", "Terramatica", "Schematics");
        public static Schematic ActiveSchematic { get; private set; }
        /// <summary>
        /// Selection corners are world tile coordinates; both must be set before SaveSchematic,
        /// which clears them after writing.
        /// </summary>
        public static Point? SelectionStart { get; set; } = null;
        public static Point? SelectionEnd { get; set; } = null;
        /// <summary>
        /// While null, the renderer anchors the preview at the tile under the cursor using
        /// CurrentAnchor.
        /// </summary>
        public static Point? PlacedAnchorPoint { get; set; } = null;
        public static AnchorType? PlacedAnchorType { get; set; } = null;
        public static AnchorType CurrentAnchor { get; set; } = AnchorType.Center;

        public static void LoadSchematic(string fileName)
        {
            // fileName is used as given, so it must already carry the file's extension; no .gz is
            // appended here.
            var path = Path.Combine(SchematicsPath, fileName);
            if (!File.Exists(path))
            {
                ModContent.GetInstance<Terramatica>().Logger.Warn($"Schematic file not found: {path}");
                return;
            }

            string json;
            // Streams are stacked as file, gzip, then text reader, the reverse of the writer in
            // SaveSchematic, so the whole JSON text is decompressed before parsing.
            using (FileStream fileStream = new FileStream(path, FileMode.Open))
            using (GZipStream decompressionStream = new GZipStream(fileStream, CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(decompressionStream))
            {
                json = reader.ReadToEnd();
            }
            
            // Replaces any previously active schematic; the anchor reset after it lets the new
            // preview follow the cursor until it is placed again.
            ActiveSchematic = JsonConvert.DeserializeObject<Schematic>(json);
            // Reset placed anchor on load
            PlacedAnchorPoint = null;
            PlacedAnchorType = null;
            ModContent.GetInstance<Terramatica>().Logger.Info($"Loaded schematic: {fileName}");
        }

    public static void UnloadSchematic()
    {
        ActiveSchematic = null;
        SelectionStart = null;
        SelectionEnd = null;
        // Clear placed anchor
        PlacedAnchorPoint = null;
        PlacedAnchorType = null;
    }

        public static List<string> GetSchematicFiles()
        {
            if (!Directory.Exists(SchematicsPath))
            {
                return new List<string>();
            }

            // Names come back without the .gz extension, e.g. a file bridge.gz is listed as
            // bridge.
            return Directory.GetFiles(SchematicsPath, "*.gz").Select(f => Path.GetFileNameWithoutExtension(f)).ToList();
        }

        public static void SaveSchematic(string fileName)
        {
            if (SelectionStart == null || SelectionEnd == null)
            {
                Main.NewText(Language.GetTextValue("Mods.Terramatica.Messages.PositionsNotSet"), Color.Red);
                return;
            }
            
            // Get user blacklist
            var configuration = ModContent.GetInstance<TerramaticaConfig>();
            // Blacklists become sets of item types; a null config list becomes an empty set, so
            // nothing is excluded.
            var tileBlacklist = new HashSet<int>(configuration.TileBlacklist?.Select(def => def.Type) ?? new int[0]);
            var wallBlacklist = new HashSet<int>(configuration.WallBlacklist?.Select(def => def.Type) ?? new int[0]);


            Point pos1 = SelectionStart.Value;
            Point pos2 = SelectionEnd.Value;

            // Corners are normalized and the box is inclusive: start (10,5) and end (7,8) give min
            // (7,5) and max (10,8), so width and height are both 4.
            int minX = System.Math.Min(pos1.X, pos2.X);
            int minY = System.Math.Min(pos1.Y, pos2.Y);
            int maxX = System.Math.Max(pos1.X, pos2.X);
            int maxY = System.Math.Max(pos1.Y, pos2.Y);

            int width = maxX - minX + 1;
            int height = maxY - minY + 1;

            Schematic schematic = new Schematic(fileName, width, height);

            for (int x = minX; x <= maxX; x++)
            {
                for (int y = minY; y <= maxY; y++)
                {
                    // Positions are stored relative to the box's top-left corner, so the cell at
                    // (minX, minY) becomes (0,0).
                    Tile tile = Main.tile[x, y];
                    if (tile == null) continue;

                    // A tile is kept only when some item places it and that item is not
                    // blacklisted; tiles that no item creates get -1 from the lookup and are
                    // dropped.
                    if (tile.HasTile)
                    {
                        // Convert the tileType to an ItemID to check against the blacklist.
                        int itemType = GetItemTypeForTile(tile.TileType);
                        // Check if the item ID is in the blacklist before adding.
                        if (itemType > 0 && !tileBlacklist.Contains(itemType))
                        {
                            schematic.Tiles.Add(new SchematicTile(tile.TileType, x - minX, y - minY, tile.TileFrameX, tile.TileFrameY));
                        }
                    }
                    // Wall type 0 means no wall, so only real walls reach the same item-based
                    // filter.
                    if (tile.WallType > 0)
                    {
                        // Convert the wallType to an ItemID to check against the blacklist.
                        int itemType = GetItemTypeForWall(tile.WallType);
                        // Check if the item ID is on the blacklist before adding.
                        if (itemType > 0 && !wallBlacklist.Contains(itemType))
                        {
                            schematic.Walls.Add(new SchematicWall(tile.WallType, x - minX, y - minY, tile.WallFrameX, tile.WallFrameY));
                        }
                    }
                }
            }

            // Compact JSON is gzip-compressed into fileName plus .gz, replacing any file of that
            // name.
            string json = JsonConvert.SerializeObject(schematic, Formatting.None);
            using (FileStream fileStream = new FileStream(Path.Combine(SchematicsPath, fileName + ".gz"), FileMode.Create))
            using (GZipStream compressionStream = new GZipStream(fileStream, CompressionLevel.Optimal))
            using (StreamWriter writer = new StreamWriter(compressionStream))
            {
                writer.Write(json);
            }
            Main.NewText(Language.GetTextValue("Mods.Terramatica.Messages.SchematicSaved", fileName), Color.Green);
            
            // Reached only after the file is written, so an exception while writing leaves the
            // selection in place.
            SelectionStart = null;
            SelectionEnd = null;
        }

        /// <summary>
        /// Scans items in index order and returns the first whose createTile equals the tile type,
        /// or -1 when none does; SaveSchematic calls it once per occupied cell, and the wall lookup
        /// below does the same scan on createWall.
        /// </summary>
        private static int GetItemTypeForTile(int type)
{
    for (int i = 0; i < ContentSamples.ItemsByType.Count; i++)
    {
        Terraria.Item item = ContentSamples.ItemsByType[i];
        if (item.createTile == type)
            return item.type;
    }
    return -1;
}

private static int GetItemTypeForWall(int type)
{
    for (int i = 0; i < ContentSamples.ItemsByType.Count; i++)
    {
        Terraria.Item item = ContentSamples.ItemsByType[i];
        if (item.createWall == type)
            return item.type;
    }
    return -1;
}

        /// <summary>
        /// Accepts names with or without .gz; returns true only when a matching file existed and
        /// was deleted.
        /// </summary>
        public static bool DeleteSchematicFile(string fileName)
        {
            // If the name is missing the extension, add it
            string path = Path.Combine(SchematicsPath, fileName.EndsWith(".gz") ? fileName : fileName + ".gz");
            if (File.Exists(path))
            {
                File.Delete(path);
                return true;
            }
            return false;
        }
    }
}
