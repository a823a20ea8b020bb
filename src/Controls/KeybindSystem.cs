/*
 * Registers five keybinds when the mod loads and exposes them through static properties so other
 * code can poll them; Unload clears them again, so they hold values only between the two calls.
 */
using Microsoft.Xna.Framework.Input;
using Terraria;
using Terraria.ModLoader;

namespace Terramatica.Controls
{
    public class KeybindSystem : ModSystem
    {
        public static ModKeybind ToggleSchematicUIMode { get; private set; }
        public static ModKeybind SetSelectionKey { get; private set; }
        public static ModKeybind UnloadSchematicKey { get; private set; }
        public static ModKeybind AnchorSchematicKey { get; private set; }
        public static ModKeybind CycleAnchorKey { get; private set; }

        public override void Load()
        {
            // The second argument is the keybind's name and the third its default key.
            ToggleSchematicUIMode = KeybindLoader.RegisterKeybind(Mod, "ToggleSchematicSelect", "OemQuestion");
            SetSelectionKey = KeybindLoader.RegisterKeybind(Mod, "SetSelectionPoint", "OemComma");
            UnloadSchematicKey = KeybindLoader.RegisterKeybind(Mod, "UnloadSchematic", "OemQuotes");
            AnchorSchematicKey = KeybindLoader.RegisterKeybind(Mod, "AnchorSchematic", "Mouse3");
            CycleAnchorKey = KeybindLoader.RegisterKeybind(Mod, "CycleAnchor", "OemPeriod");
        }

        public override void Unload()
        {
            // Cleared so that no static reference to a keybind from this load remains after the
            // mod unloads.
            ToggleSchematicUIMode = null;
            SetSelectionKey = null;
            UnloadSchematicKey = null;
            AnchorSchematicKey = null;
            CycleAnchorKey = null;
        }
    }
}
