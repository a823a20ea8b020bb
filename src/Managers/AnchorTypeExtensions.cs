/*
 * Lists nine anchor points of a schematic's box and looks up each one's display text by a
 * localization key built from its enum name.
 */
using Terraria.Localization;

namespace Terramatica.Managers
{
    public enum AnchorType
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        Center,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public static class AnchorTypeExtensions
    {
        public static string GetLocalizedName(this AnchorType anchorType)
        {
            return Language.GetTextValue($"Mods.Terramatica.AnchorType.{anchorType}");
        }
    }
}
