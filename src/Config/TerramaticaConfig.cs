/*
 * Client-side settings read when saving and when opening the schematic list: item lists whose
 * placed tiles or walls are left out of a save, and whether opening the list unloads the active
 * schematic.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Terraria.ModLoader.Config;

namespace Terramatica.Config
{
    public class TerramaticaConfig : ModConfig
    {
        public override ConfigScope Mode => ConfigScope.ClientSide;

        [Header("Blacklists")]
        [DefaultValue(typeof(List<ItemDefinition>), "[{\"Name\": \"DirtBlock\"},{\"Name\": \"StoneBlock\"},{\"Name\": \"ClayBlock\"},{\"Name\": \"MudBlock\"},{\"Name\": \"GrassSeeds\"}]")]
        public List<ItemDefinition> TileBlacklist { get; set; }

        [DefaultValue(typeof(List<ItemDefinition>), "[{\"Name\": \"DirtWall\"}]")]
        public List<ItemDefinition> WallBlacklist { get; set; }

        [Header("UI")]
        [DefaultValue(false)]
        public bool AutoUnloadOnSchematicMenuOpen { get; set; }
    }
}
