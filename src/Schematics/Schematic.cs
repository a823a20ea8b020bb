/*
 * Data model for a saved schematic: its name, its size, and lists of tile and wall entries whose
 * positions are relative to the schematic's top-left cell. The classes are plain property holders
 * so JsonConvert can write and read them.
 */
using System.Collections.Generic;

namespace Terramatica.Schematics
{
    public class SchematicTile
    {
        public int TileType { get; set; }
        public SerializablePoint Position { get; set; }
        public short FrameX { get; set; }
        public short FrameY { get; set; }

        /// <summary>
        /// The parameterless constructors let JsonConvert create entries before filling their
        /// properties on load.
        /// </summary>
        public SchematicTile() { }
        public SchematicTile(int tileType, int x, int y, short frameX, short frameY)
        {
            TileType = tileType;
            Position = new SerializablePoint(x, y);
            FrameX = frameX;
            FrameY = frameY;
        }
    }

    public class SchematicWall
    {
        public int WallType { get; set; }
        public SerializablePoint Position { get; set; }
        public int FrameX { get; set; }
        public int FrameY { get; set; }

        public SchematicWall() { }
        public SchematicWall(int wallType, int x, int y, int frameX, int frameY)
        {
            WallType = wallType;
            Position = new SerializablePoint(x, y);
            FrameX = frameX;
            FrameY = frameY;
        }
    }

    /// <summary>
    /// Width and Height are the inclusive selection size in tiles, so entry positions run from 0 to
    /// Width-1 and from 0 to Height-1.
    /// </summary>
    public class Schematic
    {
        public string Name { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public List<SchematicTile> Tiles { get; set; }
        public List<SchematicWall> Walls { get; set; }

        public Schematic(string name, int width, int height)
        {
            Name = name;
            Width = width;
            Height = height;
            // Lists start empty; a cell with no kept tile or wall simply has no entry.
            Tiles = new List<SchematicTile>();
            Walls = new List<SchematicWall>();
        }
    }

    // A simple, serializable Point structure because XNA/MonoGame's Point
    // does not have a public parameterless constructor for JSON.NET.
    public class SerializablePoint
    {
        public int X { get; set; }
        public int Y { get; set; }

        public SerializablePoint() {}

        public SerializablePoint(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
