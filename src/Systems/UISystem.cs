using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Terramatica.Config;
using Terramatica.Managers;
using Terramatica.UI;
using Terraria;
using Terraria.ModLoader;
using Terraria.UI;

namespace Terramatica.Systems;

/// <summary>
/// Owns both panels. The list and the save panel are never meant to be open together: each entry
/// point closes or refuses the other.
/// </summary>
public class UISystem : ModSystem
{


    private UserInterface _schematicListInterface;
    internal SchematicListUIState SchematicListUI;


    private UserInterface _saveSchematicInterface;
    internal SaveSchematicUIState SaveSchematicUI;

    public override void Load()
    {
        SchematicListUI = new SchematicListUIState();
        _schematicListInterface = new UserInterface();
        
        SaveSchematicUI = new SaveSchematicUIState();
        _saveSchematicInterface = new UserInterface();
    }

    /// <summary>
    /// A schematic, selection or anchor from one world would make no sense in the next, so all of
    /// it is dropped, and both panels are closed.
    /// </summary>
    public override void OnWorldUnload()
    {
        // Unload any schematic when the player leaves a world
        SchematicManager.UnloadSchematic();
        // Ensure UI states are cleared when leaving the world/session
        _schematicListInterface?.SetState(null);
        _saveSchematicInterface?.SetState(null);
    }

    public override void UpdateUI(GameTime gameTime)
    {
        // Update whichever custom UI is currently visible
        if (_schematicListInterface?.CurrentState is not null)
        {
            _schematicListInterface.Update(gameTime);
            // This stops clicks on the panel from also using the held item in the world.
            Main.player[Main.myPlayer].mouseInterface = true;
        }

        if (_saveSchematicInterface?.CurrentState is not null)
        {
            _saveSchematicInterface.Update(gameTime);
            // Indicate that the mouse is over an interface
            Main.player[Main.myPlayer].mouseInterface = true;
        }



        
    }

    public override void ModifyInterfaceLayers(List<GameInterfaceLayer> layers)
    {
        // Insert our UI above the vanilla mouse text layer to ensure visibility
        int mouseTextIndex = layers.FindIndex(layer => layer.Name.Equals("Vanilla: Mouse Text"));
        // If the mouse text layer is missing, neither panel is drawn at all.
        if (mouseTextIndex != -1)
        {
            layers.Insert(mouseTextIndex, new LegacyGameInterfaceLayer(
                "Terramatica: Schematic List UI",
                delegate {
                    if (_schematicListInterface?.CurrentState is not null)
                    {
                        _schematicListInterface.Draw(Main.spriteBatch, new GameTime());
                    }
                    return true;
                },
                InterfaceScaleType.UI)
            );

            // Both layers go in at the same index, so this later insert ends up before the list
            // layer. The save panel therefore draws beneath the list, though only one should be
            // open at a time.
            layers.Insert(mouseTextIndex, new LegacyGameInterfaceLayer(
                "Terramatica: Save Schematic UI",
                delegate {
                    if (_saveSchematicInterface?.CurrentState is not null)
                    {
                        _saveSchematicInterface.Draw(Main.spriteBatch, new GameTime());
                    }
                    return true;
                },
                InterfaceScaleType.UI)
            );

        }
    }

    /// <summary>
    /// Opens or closes the list panel. Opening it can unload the current preview, depending on the
    /// client config.
    /// </summary>
    public void ToggleSchematicListUI()
    {
        // If the save panel is open, ignore toggle to avoid conflict
        if (_saveSchematicInterface.CurrentState is not null)
            return;

        if (_schematicListInterface.CurrentState is null)
        {
            // Option: auto-unload active schematic when opening the schematic menu
            var cfg = ModContent.GetInstance<TerramaticaConfig>();
            if (cfg.AutoUnloadOnSchematicMenuOpen)
            {
                SchematicManager.UnloadSchematic();
            }
            _schematicListInterface.SetState(SchematicListUI);
        }
        else
        {
            _schematicListInterface.SetState(null);
        }
    }

    public void ShowSavePanel()
    {
        // The list closes first, so saving from the list leaves only the save panel open.
        _schematicListInterface.SetState(null);
        _saveSchematicInterface.SetState(SaveSchematicUI);
        // Hide player inventory like vanilla UIs (boss summon, etc.)
        Main.playerInventory = false;
    }

    /// <summary>
    /// Closing the save panel drops the selection whether or not a save happened.
    /// </summary>
    public void HideSavePanel()
    {
        _saveSchematicInterface.SetState(null);
        // Clear any selections so pressing comma again starts a new selection
        SchematicManager.SelectionStart = null;
        SchematicManager.SelectionEnd = null;
    }


}
