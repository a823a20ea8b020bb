/*
 * Shows a scrollable menu of saved schematics, rebuilt from SchematicManager.GetSchematicFiles
 * every time the state activates. Clicking a row loads that schematic and closes the menu through
 * UISystem's toggle. A row's X button deletes the file and rebuilds the list in place. The close
 * button uses the same toggle. Each row's handlers capture their own fileName and controls, so
 * rows act independently.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Terraria;
using Terraria.GameContent;
using Terraria.GameContent.UI.Elements;
using Terraria.Localization;
using Terraria.ModLoader;
using Terraria.UI;
using Terramatica.Managers;
using Terramatica.Systems;

namespace Terramatica.UI
{
    public class SchematicListUIState : UIState
    {
        private UIPanel mainPanel;
        private UIList schematicList;

        public override void OnInitialize()
        {
            // Main panel
            mainPanel = new UIPanel();
            mainPanel.SetPadding(0);
            // Offsets of half the size from the parent's middle centre the 400 by 500 panel.
            mainPanel.Left.Set(-200f, 0.5f);
            mainPanel.Top.Set(-250f, 0.5f);
            mainPanel.Width.Set(400f, 0f);
            mainPanel.Height.Set(500f, 0f);
            mainPanel.BackgroundColor = new Color(73, 94, 171);
            Append(mainPanel);

            // Title
            UIText title = new UIText(Language.GetTextValue("Mods.Terramatica.UI.SchematicMenuTitle"));
            title.Top.Set(14f, 0f);
            title.HAlign = 0.5f;
            // HAlign 0.5 centres the title, and Left -10 then shifts it 10 px to the left.
            title.Left.Set(-10f, 0f);
            mainPanel.Append(title);

            // Close Button
            UITextPanel<string> closeButton = new UITextPanel<string>("X");
            closeButton.SetPadding(4);
            closeButton.Width.Set(30f, 0f);
            closeButton.Top.Set(10f, 0f);
            // HAlign 1 aligns the button's right edge with the panel's, and Left -10 moves it 10
            // px inward.
            closeButton.HAlign = 1f;
            closeButton.Left.Set(-10f, 0f);
            Color closeButtonColor = closeButton.BackgroundColor;
            closeButton.OnMouseOver += (evt, elm) => ((UIPanel)elm).BackgroundColor = Color.Lerp(closeButtonColor, Color.White, 0.5f);
            closeButton.OnMouseOut += (evt, elm) => ((UIPanel)elm).BackgroundColor = closeButtonColor;
            mainPanel.Append(closeButton);

            closeButton.OnLeftClick += (evt, element) =>
            {
                ModContent.GetInstance<UISystem>().ToggleSchematicListUI();
            };

            // Schematic List
            schematicList = new UIList();
            schematicList.Top.Set(50f, 0f);
            // The width leaves 50 px on the right for the scrollbar. The height subtracts the 50
            // px top offset plus a 10 px bottom margin, so the list fits inside the panel.
            schematicList.Width.Set(-50f, 1f);
            schematicList.Height.Set(-60f, 1f);
            schematicList.HAlign = 0.5f;
            schematicList.Left.Set(-10f, 0f);
            mainPanel.Append(schematicList);

            // Scrollbar
            UIScrollbar scrollbar = new UIScrollbar();
            scrollbar.SetView(100f, 1000f);
            scrollbar.Top.Set(50f, 0f);
            scrollbar.Height.Set(-60f, 1f);
            scrollbar.HAlign = 1f;
            scrollbar.Left.Set(-5f, 0f);
            // The scrollbar is a child of mainPanel, so it sits beside the list, and SetScrollbar
            // links it to the list's scrolling.
            schematicList.SetScrollbar(scrollbar);
            mainPanel.Append(scrollbar);
        }

        public override void OnActivate()
        {
            base.OnActivate();
            // The list is rebuilt on each opening, so files saved or deleted since the last
            // opening are shown.
            PopulateSchematicList();
        }

        private void PopulateSchematicList()
        {
            // Clearing first keeps repeated calls, such as the one after a delete, from stacking
            // duplicate rows. An empty file list leaves the panel with no rows.
            schematicList.Clear();
            List<string> schematicFiles = SchematicManager.GetSchematicFiles();

            foreach (string fileName in schematicFiles)
            {

                UIPanel schematicPanel = new UIPanel();
                schematicPanel.Width.Set(0, 1f);
                schematicPanel.Height.Set(30f, 0f);
                schematicPanel.SetPadding(0);
                // Each row keeps its own base colour for the hover highlight.
                Color originalColor = schematicPanel.BackgroundColor;
                schematicPanel.OnMouseOver += (evt, elm) => ((UIPanel)elm).BackgroundColor = Color.Lerp(originalColor, Color.White, 0.5f);
                schematicPanel.OnMouseOut += (evt, elm) => ((UIPanel)elm).BackgroundColor = originalColor;

                UIText schematicText = new UIText(fileName);
                schematicText.HAlign = 0.5f; // Center horizontally
                schematicText.VAlign = 0.5f; // Center vertically
                schematicPanel.Append(schematicText);

                // Load schematic when clicked
                schematicPanel.OnLeftClick += (evt, element) =>
                {
                    // A click on the delete button reaches this handler too; only a click on the row
                    // itself or its name loads.
                    if (evt.Target != element && evt.Target != schematicText)
                        return;
                    // Loading gets the listed name with ".gz" appended, while the delete handler
                    // passes the name unchanged.
                    SchematicManager.LoadSchematic(fileName + ".gz");
                    // The menu is closed through the toggle, which relies on it being open when a
                    // row is clicked.
                    ModContent.GetInstance<UISystem>().ToggleSchematicListUI();
                };

                // Delete Button
                UIPanel deleteButton = new UIPanel();
                deleteButton.Width.Set(30f, 0f);
                deleteButton.Height.Set(30f, 0f);
                // Left -30 at full width places the 30 px square flush with the row's right edge.
                // Its 30 px height matches the row.
                deleteButton.Left.Set(-30f, 1f);
                deleteButton.Top.Set(0f, 0f);
                deleteButton.SetPadding(0);
                Color deleteButtonColor = deleteButton.BackgroundColor;
                deleteButton.OnMouseOver += (evt, elm) => ((UIPanel)elm).BackgroundColor = Color.Lerp(deleteButtonColor, Color.White, 0.5f);
                deleteButton.OnMouseOut += (evt, elm) => ((UIPanel)elm).BackgroundColor = deleteButtonColor;

                UIText deleteText = new UIText("X");
                deleteText.HAlign = 0.5f;
                deleteText.VAlign = 0.5f;
                deleteButton.Append(deleteText);

                // The delete button sits inside the row, so a click here also reaches the row's
                // handler, which ignores it.
                deleteButton.OnLeftClick += (evt, elm) =>
                {
                    // A true result rebuilds the whole list from disk, which drops the deleted
                    // row. A false result leaves the list as it was and only reports the failure.
                    if (SchematicManager.DeleteSchematicFile(fileName))
                    {
                        Main.NewText(Language.GetTextValue("Mods.Terramatica.Messages.SchematicDeleted", fileName), Color.Red);
                        // Refresh the list
                        PopulateSchematicList();
                    }
                    else
                    {
                        Main.NewText(Language.GetTextValue("Mods.Terramatica.Messages.SchematicDeleteFailed", fileName), Color.Red);
                    }
                };

                schematicPanel.Append(deleteButton);
                // A row is added only after its delete button is attached, so every listed row has
                // both handlers.
                schematicList.Add(schematicPanel);
            }
        }
    }
}
