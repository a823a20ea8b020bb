/*
 * Creates the schematics directory at SchematicManager.SchematicsPath when the mod loads;
 * CreateDirectory leaves an existing directory as it is.
 */
using Terraria;
using Terraria.ModLoader;
using Terramatica.Managers;
using Terramatica.Systems;
using Microsoft.Xna.Framework.Input;
using Terramatica.Controls;
using Terramatica.UI;
using Terraria.UI;
using Terraria.GameInput;

namespace Terramatica
{
	public class Terramatica : Mod
	{
		public override void Load()
		{
			System.IO.Directory.CreateDirectory(SchematicManager.SchematicsPath);
		}

	}
}
