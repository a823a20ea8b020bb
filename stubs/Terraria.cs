// Stand-in for the host: the game's world, items, input, chat, textures and text, and its frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Newtonsoft.Json;
using ReLogic.Content;
using ReLogic.Graphics;
using Terraria.GameContent;
using Terraria.GameInput;
using Terraria.ID;
using Terraria.ModLoader;
using Terraria.UI;

namespace Terraria
{
    public class Tile
    {
        public bool HasTile { get; set; }
        public ushort TileType { get; set; }
        public short TileFrameX { get; set; }
        public short TileFrameY { get; set; }
        public ushort WallType { get; set; }
        public int WallFrameX { get; set; }
        public int WallFrameY { get; set; }
    }

    public class Item
    {
        public int type;
        public int createTile = -1;
        public int createWall = -1;
    }

    public class Player
    {
        public static int tileTargetX;
        public static int tileTargetY;

        public bool mouseInterface;
        internal readonly List<ModPlayer> ModPlayers = new List<ModPlayer>();
    }

    public static class ContentSamples
    {
        private const int ItemCount = 200;

        /// <summary>Every item id from 0 up, without gaps; the few that place something say so.</summary>
        public static readonly Dictionary<int, Item> ItemsByType = Enumerable.Range(0, ItemCount).ToDictionary(i => i, i => new Item { type = i });

        static ContentSamples()
        {
            ItemsByType[ItemID.DirtBlock].createTile = 0;
            ItemsByType[ItemID.StoneBlock].createTile = 1;
            ItemsByType[ItemID.GrassSeeds].createTile = 2;
            ItemsByType[ItemID.Wood].createTile = 30;
            ItemsByType[ItemID.ClayBlock].createTile = 40;
            ItemsByType[ItemID.MudBlock].createTile = 59;
            ItemsByType[ItemID.DirtWall].createWall = 16;
            ItemsByType[ItemID.WoodWall].createWall = 4;
        }
    }

    public class SpriteViewMatrix
    {
        public Matrix TransformationMatrix => default;
    }

    public static class Utils
    {
        private static readonly Texture2D InventoryBack = new Texture2D("InventoryBack", 1, 1);

        public static Point ToTileCoordinates(this Vector2 worldPosition) => new Point((int)(worldPosition.X / 16f), (int)(worldPosition.Y / 16f));

        public static void DrawInvBG(SpriteBatch spriteBatch, float x, float y, float w, float h, Color color) =>
            spriteBatch.Draw(InventoryBack, new Rectangle((int)x, (int)y, (int)w, (int)h), color);
    }

    public class Main
    {
        public const int maxTilesX = 200;
        public const int maxTilesY = 150;
        public static int screenWidth = 800;
        public static int screenHeight = 600;

        public static Main instance = new Main();
        public static Tile[,] tile;
        public static Player[] player = new Player[256];
        public static int myPlayer;
        public static bool playerInventory;

        public static Vector2 screenPosition;
        public static Vector2 MouseScreen;
        public static Vector2 MouseWorld;
        public static bool mouseLeft;
        public static KeyboardState keyState;
        internal static string pressedKey;
        private static string _typed = "";

        public static SpriteBatch spriteBatch = new SpriteBatch();
        public static SamplerState DefaultSamplerState = new SamplerState();
        public static RasterizerState Rasterizer = new RasterizerState();
        public static SpriteViewMatrix GameViewMatrix = new SpriteViewMatrix();

        /// <summary>Every chat line so far, oldest first.</summary>
        public static readonly List<(string Text, Color Color)> chatLog = new List<(string Text, Color Color)>();

        public static void NewText(string newText, Color color)
        {
            chatLog.Add((newText, color));
            Console.WriteLine($"[chat {color}] {newText}");
        }

        /// <summary>The old text plus whatever was typed since the last time text was taken.</summary>
        public static string GetInputText(string oldString, bool allowMultiLine = false)
        {
            string text = oldString + _typed;
            _typed = "";
            return text;
        }

        public static void clrInput() => _typed = "";

        public void LoadTiles(int i) => TextureAssets.Tile[i].IsLoaded = true;

        public void LoadWall(int i) => TextureAssets.Wall[i].IsLoaded = true;

        /// <summary>There is no input method editor here: typed text arrives whole.</summary>
        public void HandleIME()
        {
        }

        /// <summary>A new, empty world with one local player, an empty chat and no typed text.</summary>
        internal static void EnterWorld()
        {
            tile = new Tile[maxTilesX, maxTilesY];
            for (int x = 0; x < maxTilesX; x++)
                for (int y = 0; y < maxTilesY; y++)
                    tile[x, y] = new Tile();
            player[myPlayer] = new Player();
            chatLog.Clear();
            _typed = "";
        }

        /// <summary>
        /// One frame of the game from that frame's input (a key name, a left click, typed text): the
        /// mod's systems update their UI, the local player reads its triggers, then the world overlay
        /// and the interface layers are drawn into spriteBatch.
        /// </summary>
        public static void DoFrame(Vector2 mouse, string key = null, bool click = false, string typed = "")
        {
            MouseScreen = mouse;
            MouseWorld = mouse + screenPosition;
            Point target = MouseWorld.ToTileCoordinates();
            Player.tileTargetX = target.X;
            Player.tileTargetY = target.Y;
            mouseLeft = click;
            pressedKey = key;
            keyState = Enum.TryParse(key, out Keys down) ? new KeyboardState(down) : new KeyboardState();
            _typed += typed;
            PlayerInput.WritingText = false;
            Player local = player[myPlayer];
            local.mouseInterface = false;

            GameTime gameTime = new GameTime();
            foreach (ModSystem system in ModLoader.ModLoader.Systems)
                system.UpdateUI(gameTime);
            foreach (ModPlayer modPlayer in local.ModPlayers)
            {
                modPlayer.ProcessTriggers(new TriggersSet());
                modPlayer.PostUpdate();
            }

            spriteBatch.Drawn.Clear();
            foreach (ModSystem system in ModLoader.ModLoader.Systems)
                system.PostDrawTiles();
            List<GameInterfaceLayer> layers = new List<GameInterfaceLayer>
            {
                new LegacyGameInterfaceLayer("Vanilla: Inventory", () => true, InterfaceScaleType.UI),
                new LegacyGameInterfaceLayer("Vanilla: Mouse Text", () => true, InterfaceScaleType.UI),
            };
            foreach (ModSystem system in ModLoader.ModLoader.Systems)
                system.ModifyInterfaceLayers(layers);
            spriteBatch.Begin();
            foreach (GameInterfaceLayer layer in layers)
                layer.Draw();
            spriteBatch.End();
        }
    }
}

namespace Terraria.ID
{
    /// <summary>The vanilla item ids that the stand-in's items and the config defaults use.</summary>
    public static class ItemID
    {
        public const short DirtBlock = 2;
        public const short StoneBlock = 3;
        public const short Wood = 9;
        public const short DirtWall = 30;
        public const short GrassSeeds = 62;
        public const short WoodWall = 93;
        public const short ClayBlock = 133;
        public const short MudBlock = 176;
    }
}

namespace Terraria.GameContent
{
    public static class TextureAssets
    {
        public static readonly Asset<Texture2D> MagicPixel = new Asset<Texture2D>(new Texture2D("MagicPixel", 1, 1), true);
        public static readonly Asset<Texture2D>[] Tile = Sheets("Tiles", 693);
        public static readonly Asset<Texture2D>[] Wall = Sheets("Wall", 347);

        /// <summary>One not yet loaded placeholder sheet per type.</summary>
        private static Asset<Texture2D>[] Sheets(string prefix, int count) =>
            Enumerable.Range(0, count).Select(i => new Asset<Texture2D>(new Texture2D($"{prefix}_{i}", 1, 1), false)).ToArray();
    }

    public static class FontAssets
    {
        public static readonly Asset<DynamicSpriteFont> MouseText = new Asset<DynamicSpriteFont>(new DynamicSpriteFont(), true);
    }
}

namespace Terraria.GameInput
{
    public class TriggersSet
    {
    }

    public static class PlayerInput
    {
        public static bool WritingText;
    }
}

namespace Terraria.Localization
{
    public static class Language
    {
        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>();

        /// <summary>The text under the key with the values filled in; a missing key gives the key back.</summary>
        public static string GetTextValue(string key, params object[] args)
        {
            if (!Texts.TryGetValue(key, out string text))
                return key;
            return args.Length > 0 ? string.Format(text, args) : text;
        }

        /// <summary>
        /// Reads the English hjson files of a mod's Localization folder. The file name after "en-US_"
        /// is the prefix of its keys; each "Name: {" block adds its name to the prefix until its "}".
        /// Values are quoteless to the end of the line, or quoted JSON strings.
        /// </summary>
        internal static void Load(string folder)
        {
            Texts.Clear();
            if (!Directory.Exists(folder))
                return;
            foreach (string file in Directory.GetFiles(folder, "en-US_*.hjson"))
            {
                Stack<string> prefixes = new Stack<string>();
                prefixes.Push(Path.GetFileNameWithoutExtension(file).Substring("en-US_".Length));
                foreach (string raw in File.ReadLines(file))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//"))
                        continue;
                    if (line == "}")
                    {
                        prefixes.Pop();
                        continue;
                    }
                    int colon = line.IndexOf(':');
                    string key = prefixes.Peek() + "." + line.Substring(0, colon).Trim();
                    string value = line.Substring(colon + 1).Trim();
                    if (value == "{")
                        prefixes.Push(key);
                    else
                        Texts[key] = value.StartsWith("\"") ? JsonConvert.DeserializeObject<string>(value) : value;
                }
            }
        }
    }
}
