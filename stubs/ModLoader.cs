// Stand-in for the host: loading a mod's content, its keybinds and configs, as the mod loader does.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using Terraria.GameInput;
using Terraria.ID;
using Terraria.Localization;
using Terraria.ModLoader.Config;
using Terraria.UI;

namespace Terraria.ModLoader
{
    public class Mod
    {
        public string Name { get; internal set; }
        public ILog Logger { get; internal set; }

        public virtual void Load()
        {
        }
    }

    /// <summary>Content that belongs to a mod.</summary>
    public abstract class ModType
    {
        public Mod Mod { get; internal set; }
    }

    public abstract class ModSystem : ModType
    {
        public virtual void Load()
        {
        }

        public virtual void Unload()
        {
        }

        public virtual void OnWorldUnload()
        {
        }

        public virtual void UpdateUI(GameTime gameTime)
        {
        }

        public virtual void ModifyInterfaceLayers(List<GameInterfaceLayer> layers)
        {
        }

        public virtual void PostDrawTiles()
        {
        }
    }

    public abstract class ModPlayer : ModType
    {
        public virtual void ProcessTriggers(TriggersSet triggersSet)
        {
        }

        public virtual void PostUpdate()
        {
        }
    }

    public class ModKeybind
    {
        /// <summary>The key it is bound to: its default, as nothing here rebinds it.</summary>
        public string Key { get; }

        internal ModKeybind(string key)
        {
            Key = key;
        }

        /// <summary>True on the frame when its key was pressed.</summary>
        public bool JustPressed => Main.pressedKey == Key;
    }

    public static class KeybindLoader
    {
        public static ModKeybind RegisterKeybind(Mod mod, string name, string defaultBinding) => new ModKeybind(defaultBinding);
    }

    public static class ModContent
    {
        /// <summary>The one instance that loading made of this type, or null.</summary>
        public static T GetInstance<T>() where T : class =>
            ModLoader.Instances.TryGetValue(typeof(T), out object instance) ? (T)instance : null;
    }

    public static class ModLoader
    {
        /// <summary>The Mods folder; set before loading.</summary>
        public static string ModPath { get; set; }

        internal static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();
        internal static readonly List<ModSystem> Systems = new List<ModSystem>();

        /// <summary>
        /// Loads the mod in the assembly into a new world: reads its Localization folder beside the
        /// assembly, makes its Mod, each ModSystem, each ModPlayer for the local player and each
        /// ModConfig with its defaults, then runs each system's Load and the mod's Load.
        /// </summary>
        public static void Load(Assembly assembly)
        {
            Instances.Clear();
            Systems.Clear();
            Main.EnterWorld();
            Language.Load(Path.Combine(Path.GetDirectoryName(assembly.Location), "Localization"));

            Type[] types = assembly.GetTypes().Where(t => !t.IsAbstract).ToArray();
            Mod mod = (Mod)Create(types.Single(t => t.IsSubclassOf(typeof(Mod))), null);
            mod.Name = assembly.GetName().Name;
            mod.Logger = LogManager.GetLogger(assembly, mod.Name);
            foreach (Type type in types)
            {
                if (type.IsSubclassOf(typeof(ModSystem)))
                    Systems.Add((ModSystem)Create(type, mod));
                else if (type.IsSubclassOf(typeof(ModPlayer)))
                    Main.player[Main.myPlayer].ModPlayers.Add((ModPlayer)Create(type, mod));
                else if (type.IsSubclassOf(typeof(ModConfig)))
                    ((ModConfig)Create(type, mod)).Reset();
            }

            foreach (ModSystem system in Systems)
                system.Load();
            mod.Load();
        }

        /// <summary>Leaves the world, then unloads each system.</summary>
        public static void Unload()
        {
            foreach (ModSystem system in Systems)
                system.OnWorldUnload();
            foreach (ModSystem system in Systems)
                system.Unload();
            Systems.Clear();
            Instances.Clear();
        }

        private static object Create(Type type, Mod mod)
        {
            object instance = Activator.CreateInstance(type);
            if (instance is ModType content)
                content.Mod = mod;
            Instances[type] = instance;
            return instance;
        }
    }
}

namespace Terraria.ModLoader.Config
{
    public enum ConfigScope
    {
        ServerSide,
        ClientSide
    }

    public abstract class ModConfig : ModType
    {
        public abstract ConfigScope Mode { get; }

        /// <summary>
        /// Gives each property its [DefaultValue]. A default given as a type and a text is that text
        /// read as JSON into the type.
        /// </summary>
        internal void Reset()
        {
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                CustomAttributeData data = property.CustomAttributes.FirstOrDefault(a => a.AttributeType == typeof(DefaultValueAttribute));
                if (data == null)
                    continue;
                IList<CustomAttributeTypedArgument> args = data.ConstructorArguments;
                property.SetValue(this, args.Count == 2 && args[0].Value is Type type
                    ? JsonConvert.DeserializeObject((string)args[1].Value, type)
                    : property.GetCustomAttribute<DefaultValueAttribute>().Value);
            }
        }
    }

    public class ItemDefinition
    {
        public string Name { get; set; }

        /// <summary>The id of the vanilla item of this name; 0, no item, for any other name.</summary>
        public int Type => Convert.ToInt32(typeof(ItemID).GetField(Name)?.GetValue(null) ?? 0);
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
