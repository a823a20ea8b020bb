/*
 * Draws world-space overlays after tiles each frame, using SchematicManager's static state. With
 * one selection corner set, it previews a box out to the tile under the cursor; with both set, it
 * draws the fixed box. A loaded schematic is drawn half-transparent, walls before tiles, with its
 * anchor cell on either the placed anchor point or the cursor tile.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Terramatica.Managers;
using Terramatica.Schematics;
using Terraria;
using Terraria.GameContent;
using Terraria.ModLoader;

namespace Terramatica.Systems;

public class SchematicRenderSystem : ModSystem
{
    /// <summary>
    /// Opens one sprite batch with the game-view matrix for every overlay below; the matching End
    /// at the bottom closes it.
    /// </summary>
    public override void PostDrawTiles()
    {
        // Begin SpriteBatch with world-space transformation
        Main.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, Main.DefaultSamplerState, DepthStencilState.None, Main.Rasterizer, null, Main.GameViewMatrix.TransformationMatrix);

        if (SchematicManager.SelectionStart != null)
        {
            if (SchematicManager.SelectionEnd != null)
            {
                // Draw selection rectangle
                Point pos1 = SchematicManager.SelectionStart.Value;
                Point pos2 = SchematicManager.SelectionEnd.Value;

                // Calculate top-left and bottom-right in world tile coordinates
                int x = System.Math.Min(pos1.X, pos2.X);
                int y = System.Math.Min(pos1.Y, pos2.Y);
                int maxX = System.Math.Max(pos1.X, pos2.X);
                int maxY = System.Math.Max(pos1.Y, pos2.Y);

                // Convert to screen coordinates
                Vector2 screenPos = new Vector2(x * 16 - Main.screenPosition.X, y * 16 - Main.screenPosition.Y);
                // Sizes are tile counts times 16 pixels, counted inclusively: x from 7 to 10 gives
                // (10 - 7 + 1) * 16 = 64 pixels wide.
                Rectangle selectionRect = new Rectangle((int)screenPos.X, (int)screenPos.Y, (maxX - x + 1) * 16, (maxY - y + 1) * 16);

                // The plain texture is stretched over the rectangle and tinted gold at 30%
                // opacity.
                Main.spriteBatch.Draw(TextureAssets.MagicPixel.Value, selectionRect, Color.Gold * 0.3f);
            }
            // Draw preview from first selected point to current target
            else
            {
                // Same box math as above, recomputed every frame so the preview tracks the cursor.
                Point pos1 = SchematicManager.SelectionStart.Value;
                // Use current target tile as provisional end point
                Point pos2 = new Point(Player.tileTargetX, Player.tileTargetY);

                int x = System.Math.Min(pos1.X, pos2.X);
                int y = System.Math.Min(pos1.Y, pos2.Y);
                int maxX = System.Math.Max(pos1.X, pos2.X);
                int maxY = System.Math.Max(pos1.Y, pos2.Y);

                Vector2 screenPos = new Vector2(x * 16 - Main.screenPosition.X, y * 16 - Main.screenPosition.Y);
                Rectangle previewRect = new Rectangle((int)screenPos.X, (int)screenPos.Y, (maxX - x + 1) * 16, (maxY - y + 1) * 16);
                Main.spriteBatch.Draw(TextureAssets.MagicPixel.Value, previewRect, Color.LightCyan * 0.3f); // Slightly different color for preview
            }
        }

        // Draw the preview of a loaded schematic
        if (SchematicManager.ActiveSchematic != null)
        {
            Schematic schematic = SchematicManager.ActiveSchematic;

            // Determine drawing anchor: use placed anchor if set, otherwise follow the mouse
            Point basePos = SchematicManager.PlacedAnchorPoint ?? new Point(Player.tileTargetX, Player.tileTargetY);
            AnchorType anchorType = SchematicManager.PlacedAnchorType ?? SchematicManager.CurrentAnchor;

            // The offset is the anchor's cell within the schematic; subtracting it from the base
            // tile puts that cell on the base tile and yields the top-left draw cell.
            Point anchorOffset = GetAnchorOffset(schematic, anchorType);

            // With a 5x4 schematic, Center gives offset (2,2), so base tile (100,50) puts the
            // top-left at (98,48).
            Point drawPos = new Point(basePos.X - anchorOffset.X, basePos.Y - anchorOffset.Y);

            // Draw walls first, so tiles can be on top if needed
            foreach (var schematicWall in schematic.Walls)
            {
                // Types beyond the texture array are skipped; a texture not yet loaded is
                // requested first so that Value can be read.
                if (schematicWall.WallType < TextureAssets.Wall.Length)
                {
                    if (!TextureAssets.Wall[schematicWall.WallType].IsLoaded)
                    {
                        Main.instance.LoadWall(schematicWall.WallType);
                    }
                    if (TextureAssets.Wall[schematicWall.WallType] is not null)
                    {
                        Texture2D wallTexture = TextureAssets.Wall[schematicWall.WallType].Value;
                        // Wall frames are 32x32 and drawn 8 pixels up and left, so a wall sprite
                        // overhangs its 16-pixel cell by 8 pixels on every side.
                        Vector2 position = new Vector2((drawPos.X + schematicWall.Position.X) * 16 - 8, (drawPos.Y + schematicWall.Position.Y) * 16 - 8) - Main.screenPosition;
                        Rectangle frame = new Rectangle(schematicWall.FrameX, schematicWall.FrameY, 32, 32);
                        Main.spriteBatch.Draw(wallTexture, position, frame, Color.White * 0.5f, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
                    }
                }
            }

            foreach (var schematicTile in schematic.Tiles)
            {
                // Tiles come after walls so they draw on top; each uses a 16x16 frame at its cell
                // and is half transparent like the walls.
                if (schematicTile.TileType < TextureAssets.Tile.Length)
                {
                    if (!TextureAssets.Tile[schematicTile.TileType].IsLoaded)
                    {
                        Main.instance.LoadTiles(schematicTile.TileType);
                    }
                    if (TextureAssets.Tile[schematicTile.TileType] is not null)
                    {
                        Texture2D tileTexture = TextureAssets.Tile[schematicTile.TileType].Value;
                        Vector2 position = new Vector2(drawPos.X + schematicTile.Position.X, drawPos.Y + schematicTile.Position.Y) * 16 - Main.screenPosition;
                        Rectangle frame = new Rectangle(schematicTile.FrameX, schematicTile.FrameY, 16, 16);
                        Main.spriteBatch.Draw(tileTexture, position, frame, Color.White * 0.5f);
                    }
                }
            }
        }
        Main.spriteBatch.End();
    }

    /// <summary>
    /// Returns the cell of the schematic, counted from its top-left, that lands on the base tile.
    /// Each name maps to the opposite cell: TopLeft gives (w-1, h-1), so the schematic extends up
    /// and left of the target. Halves round down: w=5 gives 2, and w=4 also gives 2.
    /// </summary>
    private static Point GetAnchorOffset(Schematic schematic, AnchorType anchorType)
    {
        int w = schematic.Width;
        int h = schematic.Height;

        return anchorType switch
        {
            AnchorType.TopLeft => new Point(w - 1, h - 1),
            AnchorType.TopCenter => new Point(w / 2, h - 1),
            AnchorType.TopRight => new Point(0, h - 1),
            AnchorType.MiddleLeft => new Point(w - 1, h / 2),
            AnchorType.Center => new Point(w / 2, h / 2),
            AnchorType.MiddleRight => new Point(0, h / 2),
            AnchorType.BottomLeft => new Point(w - 1, 0),
            AnchorType.BottomCenter => new Point(w / 2, 0),
            AnchorType.BottomRight => new Point(0, 0),
            _ => new Point(w / 2, h / 2),
        };
    }
}
