/*
 * Builds a centred dialog with a file-name field and Save and Cancel buttons. Save hands the typed
 * name to SchematicManager.SaveSchematic and then hides the panel through UISystem, while Cancel
 * only hides it. Every activation empties and focuses the field, so each opening starts blank.
 * Both buttons are measured before layout so the pair can be centred as one row.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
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
    public class SaveSchematicUIState : UIState
    {
        private UIPanel savePanel;
        private UIInputTextField fileNameInput;

        public override void OnInitialize()
        {
            savePanel = new UIPanel();
            savePanel.SetPadding(0);
            // A -200 offset from the parent's middle, together with the 400 width, centres the
            // panel horizontally. Top -70 with height 140 centres it vertically.
            savePanel.Left.Set(-200f, 0.5f);
            savePanel.Top.Set(-70f, 0.5f);
            savePanel.Width.Set(400f, 0f);
            savePanel.Height.Set(140f, 0f);
            savePanel.BackgroundColor = new Color(73, 94, 171);
            Append(savePanel);


            UIText savePanelTitle = new UIText(Language.GetTextValue("Mods.Terramatica.UI.SaveSchematicTitle"));
            savePanelTitle.Top.Set(10f, 0f);
            savePanelTitle.HAlign = 0.5f;
            savePanel.Append(savePanelTitle);

            fileNameInput = new UIInputTextField(Language.GetTextValue("Mods.Terramatica.UI.FileNamePrompt"));
            fileNameInput.Top.Set(32f, 0f);
            fileNameInput.HAlign = 0.5f;
            fileNameInput.Width.Set(-30f, 1f);
            fileNameInput.Height.Set(32f, 0f);
            savePanel.Append(fileNameInput);

            UITextPanel<string> saveButton = new UITextPanel<string>(Language.GetTextValue("Mods.Terramatica.UI.SaveButton"));
            UITextPanel<string> cancelButton = new UITextPanel<string>(Language.GetTextValue("Mods.Terramatica.UI.CancelButton"));


            // Recalculate runs first, so GetOuterDimensions returns sizes computed for each
            // button's text and not unmeasured ones.
            saveButton.Recalculate();
            cancelButton.Recalculate();

            // The total is both widths plus a 10 px gap. Example: a save width of 80 and a cancel
            // width of 90 give 180. Save then starts 90 px left of centre, and cancel starts at
            // -90 + 80 + 10 = 0, ending 90 px right of centre.
            float buttonsWidth = saveButton.GetOuterDimensions().Width + cancelButton.GetOuterDimensions().Width + 10;


            saveButton.Top.Set(80f, 0f);
            saveButton.Left.Set(-buttonsWidth / 2, 0.5f);
            // Each button's base colour is captured once, so hovering blends it halfway to white
            // and moving away restores it exactly.
            Color saveButtonColor = saveButton.BackgroundColor;
            saveButton.OnMouseOver += (evt, elm) => ((UIPanel)elm).BackgroundColor = Color.Lerp(saveButtonColor, Color.White, 0.5f);
            saveButton.OnMouseOut += (evt, elm) => ((UIPanel)elm).BackgroundColor = saveButtonColor;
            saveButton.OnLeftClick += SaveButton_OnClick;
            savePanel.Append(saveButton);

            cancelButton.Top.Set(80f, 0f);
            cancelButton.Left.Set(-buttonsWidth / 2 + saveButton.GetOuterDimensions().Width + 10f, 0.5f);
            Color cancelButtonColor = cancelButton.BackgroundColor;
            cancelButton.OnMouseOver += (evt, elm) => ((UIPanel)elm).BackgroundColor = Color.Lerp(cancelButtonColor, Color.White, 0.5f);
            cancelButton.OnMouseOut += (evt, elm) => ((UIPanel)elm).BackgroundColor = cancelButtonColor;
            cancelButton.OnLeftClick += (evt, elm) => ModContent.GetInstance<UISystem>().HideSavePanel();
            savePanel.Append(cancelButton);

        }

        private void SaveButton_OnClick(UIMouseEvent evt, UIElement listeningElement)
        {
            string fileName = fileNameInput.CurrentString;
            // Empty or whitespace-only names are ignored: nothing is saved and the panel stays
            // open.
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                SchematicManager.SaveSchematic(fileName);
                ModContent.GetInstance<UISystem>().HideSavePanel();
            }
        }

        public override void OnActivate()
        {
            base.OnActivate();
            // Clear the input field when the panel is opened
            fileNameInput.SetText("");
            // Focus lets typing start without a click. OnActivate uses fileNameInput, so it
            // depends on OnInitialize having created the field.
            fileNameInput.Focus();
        }
    }
}
