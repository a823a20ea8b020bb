// The start: does the host's part. It loads the mod through the host's stand-in in stubs/, then runs
// one frame per command read from standard input, and at the end leaves the world and unloads.
using System;
using System.IO;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Terraria;
using Terraria.ModLoader;

ConsoleAppender console = new ConsoleAppender { Layout = new PatternLayout("[%level] %logger: %message%newline") };
BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Session).Assembly), console);
Session.Start(Path.Combine(args.Length > 0 ? args[0] : ".", "Mods"));
string line;
while ((line = Console.ReadLine()) != null)
{
    Session.Run(line);
    if (line.Trim() == "draw")
        foreach (DrawCall call in Main.spriteBatch.Drawn)
            Console.WriteLine(call);
}
ModLoader.Unload();

/// <summary>The host's side of a play session: commands in, frames out.</summary>
public static class Session
{
    private static Vector2 _mouse;

    /// <summary>Loads the mod with the given Mods folder; the mod reads the folder only once.</summary>
    public static void Start(string modPath)
    {
        ModLoader.ModPath = modPath;
        _mouse = Vector2.Zero;
        ModLoader.Load(typeof(Terramatica.Terramatica).Assembly);
    }

    /// <summary>
    /// Runs one frame per command: tile X Y TYPE, wall X Y TYPE, mouse X Y, key NAME, click,
    /// type TEXT, or draw (a frame with no input).
    /// </summary>
    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            string[] words = command.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : "";
            int[] numbers = words[0] is "tile" or "wall" or "mouse" ? Array.ConvertAll(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries), int.Parse) : null;
            switch (words[0])
            {
                case "tile":
                    Main.tile[numbers[0], numbers[1]].HasTile = true;
                    Main.tile[numbers[0], numbers[1]].TileType = (ushort)numbers[2];
                    break;
                case "wall":
                    Main.tile[numbers[0], numbers[1]].WallType = (ushort)numbers[2];
                    break;
                case "mouse":
                    _mouse = new Vector2(numbers[0], numbers[1]);
                    break;
                case "key" or "click" or "type" or "draw" or "":
                    break;
                default:
                    Console.WriteLine($"unknown command: {command}");
                    continue;
            }
            Main.DoFrame(_mouse, words[0] == "key" ? rest : null, words[0] == "click", words[0] == "type" ? rest : "");
        }
    }
}
