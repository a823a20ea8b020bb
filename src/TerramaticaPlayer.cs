/*
 * Turns the mod's keybinds into changes of SchematicManager's shared static state. Players mark a
 * selection with two presses, unload the schematic, anchor the active schematic at the hovered
 * tile, and cycle anchor types. Each action reports a localized chat message, and the second
 * selection press opens the save panel, so naming a schematic directly follows picking its
 * corners.
 */
using Microsoft.Xna.Framework;
using Terraria;
using Terraria.ID;
using Terraria.ModLoader;
using Terraria.GameInput;
using Terramatica.Controls;
using Terraria.Localization;
using Terramatica.Managers;
using Terramatica.Systems;

namespace Terramatica
{
	public class TerramaticaPlayer : ModPlayer
    {
        public override void ProcessTriggers(TriggersSet triggersSet)
        {
            if (KeybindSystem.ToggleSchematicUIMode.JustPressed)
            {
                ModContent.GetInstance<UISystem>().ToggleSchematicListUI();
            }

            if (KeybindSystem.SetSelectionKey.JustPressed)
            {

                // First press fills SelectionStart and second fills SelectionEnd; once both are
                // set, further presses do nothing here until something clears them.
                if (SchematicManager.SelectionStart is null)
                {
                    SchematicManager.SelectionStart = Main.MouseWorld.ToTileCoordinates();
                    Main.NewText(Language.GetTextValue("Mods.Terramatica.Messages.Position1Set", SchematicManager.SelectionStart.Value.X, SchematicManager.SelectionStart.Value.Y), Color.Yellow);
                }
                else if (SchematicManager.SelectionEnd is null)
                {
                    SchematicManager.SelectionEnd = Main.MouseWorld.ToTileCoordinates();
                    Main.NewText(Language.GetTextValue("Mods.Terramatica.Messages.Position2Set", SchematicManager.SelectionEnd.Value.X, SchematicManager.SelectionEnd.Value.Y), Color.Yellow);
                    // The save panel opens only after both corners exist.
                    ModContent.GetInstance<UISystem>().ShowSavePanel();
                }
            }

            // Handle schematic unloading
            if (KeybindSystem.UnloadSchematicKey.JustPressed)
            {
                SchematicManager.UnloadSchematic();
                Main.NewText(Language.GetTextValue("Mods.Terramatica.Messages.SchematicUnloaded"), Color.Yellow);
            }
            
            // Handle anchoring
            if (KeybindSystem.AnchorSchematicKey.JustPressed && SchematicManager.ActiveSchematic != null && !Main.player[Main.myPlayer].mouseInterface)
            {
                // The guard above ignores the key while the cursor is over a UI element, so the
                // anchor is never placed under the menu. The same key then toggles: it places the
                // anchor if none exists and removes it otherwise.
                if (SchematicManager.PlacedAnchorPoint is null)
                {
                    SchematicManager.PlacedAnchorPoint = Main.MouseWorld.ToTileCoordinates();
                    // The current anchor type is copied into PlacedAnchorType, so cycling
                    // CurrentAnchor later leaves the placed anchor's type unchanged.
                    SchematicManager.PlacedAnchorType = SchematicManager.CurrentAnchor;
                    Main.NewText(Language.GetTextValue("Mods.Terramatica.Messages.SchematicAnchored"), Color.Cyan);
                }
                else
                {
                    SchematicManager.PlacedAnchorPoint = null;
                    SchematicManager.PlacedAnchorType = null;

                    Main.NewText(Language.GetTextValue("Mods.Terramatica.Messages.SchematicUnanchored"), Color.Cyan);
                }
            }

            // Cycle through anchor types
            if (KeybindSystem.CycleAnchorKey.JustPressed && SchematicManager.ActiveSchematic != null)
            {
                // Wraps to the first type after the last. With 3 types, index 2 becomes (2 + 1) %
                // 3 = 0. The cast relies on AnchorType's values running from 0 to count - 1
                // without gaps.
                SchematicManager.CurrentAnchor = (AnchorType)(((int)SchematicManager.CurrentAnchor + 1) % System.Enum.GetValues(typeof(AnchorType)).Length);
                Main.NewText(Language.GetTextValue("Mods.Terramatica.Messages.AnchorSetTo", SchematicManager.CurrentAnchor.GetLocalizedName()), Color.Aqua);
            }
        }

        public override void PostUpdate()
        {
        }
    }
}
