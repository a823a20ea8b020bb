/*
 * Provides a single-line text box. Update decides focus from mouse clicks, and while focused it
 * reads typing through Main.GetInputText each frame, replacing the whole string. DrawSelf renders
 * the text, or a grey hint when empty, with a blinking cursor. The cursor index is set only to the
 * text's length, so the cursor always sits at the end. Events report text changes, loss of focus
 * and Tab.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ReLogic.Graphics;
using Terraria;
using Terraria.GameContent;
using Terraria.GameInput;
using Terraria.UI;

namespace Terramatica.UI
{
    public class UIInputTextField : UIElement
    {
        public event Action<string> OnTextChange;
        public event Action OnUnfocus;
        public event Action OnTab;

        private readonly string _hintText;
        /// <summary>
        /// The text starts empty, and SetText turns null into empty, so _text is never null; the
        /// Length and Substring calls rely on this.
        /// </summary>
        private string _text = "";
        private int _cursor;
        /// <summary>
        /// This frame counter advances only while the field is focused and drives the cursor blink.
        /// </summary>
        private int _tick;
        private bool _focused;

        public bool IsFocused => _focused;
        public string CurrentString => _text;

        public UIInputTextField(string hintText)
        {
            _hintText = hintText;
            SetPadding(10f);

            // When the element is clicked, our own textfield gets focused
            OnLeftClick += (evt, elm) => Focus();
        }

        public void SetText(string text)
        {
            if (text == null)
                text = "";

            // Setting the same text does nothing: the cursor stays put and OnTextChange is not
            // raised.
            if (_text != text)
            {
                _text = text;
                _cursor = _text.Length;
                OnTextChange?.Invoke(_text);
            }
        }

        public void Focus()
        {
            if (!_focused)
            {
                _focused = true;
                Main.clrInput(); // Resets some vanilla input stuff
                // Focusing puts the cursor after the last character.
                _cursor = _text.Length;
            }
        }

        public void Unfocus()
        {
            if (_focused)
            {
                _focused = false;
                // OnUnfocus is raised only on a change from focused to unfocused, not on repeated
                // calls.
                OnUnfocus?.Invoke();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Focus when clicked inside, unfocus when clicked outside
            if (ContainsPoint(Main.MouseScreen) && Main.mouseLeft)
            {
                // Holding the button inside calls Focus every frame, which does nothing after the
                // first call. A left click anywhere outside drops focus, including a click on a
                // neighbouring button.
                Focus();
            }
            else if (_focused && !ContainsPoint(Main.MouseScreen) && Main.mouseLeft)
            {
                Unfocus();
            }

            // An unfocused field returns here, so base.Update for this element runs only while it
            // is focused.
            if (!_focused)
                return;

            // The blink uses 20-frame phases: ticks 0 to 19 show the cursor and 20 to 39 hide it.
            // For example, tick 45 gives 45 / 20 = 2, and 2 % 2 = 0, so the cursor is shown.
            _tick++;

            // Handle input
            PlayerInput.WritingText = true;
            // GetInputText returns the current string with this frame's keystrokes applied. Its
            // result is compared below, not assigned directly.
            Main.instance.HandleIME();
            string input = Main.GetInputText(_text, false);

            // Check for Tab key
            if (Main.keyState.IsKeyDown(Keys.Tab))
            {
                // Tab wins over typing, so keys read in the same frame are discarded. Unfocus runs
                // before OnTab, so handlers see the field already unfocused, and later frames skip
                // input until focus returns.
                Unfocus();
                OnTab?.Invoke();
            }
            else if (_text != input)
            {
                // SetText also moves the cursor to the end and raises OnTextChange.
                SetText(input);
            }

            base.Update(gameTime);
        }

        protected override void DrawSelf(SpriteBatch spriteBatch)
        {
            CalculatedStyle dimensions = GetDimensions();

            // Draw background
            Utils.DrawInvBG(spriteBatch, dimensions.X, dimensions.Y, dimensions.Width, dimensions.Height, new Color(63, 65, 151, 255) * 0.7f);

            // Set focus flags for keyboard input
            if (_focused)
            {
                // While focused, drawing repeats the text-entry setup that Update performs.
                PlayerInput.WritingText = true;
                Main.instance.HandleIME();
            }

            string displayString = _text;
            Color textColor = Color.White;
            bool hasText = true;

            // If there is no text, display the hint text
            if (displayString.Length == 0)
            {
                // An empty field shows the hint in grey, and hasText = false suppresses the
                // cursor.
                displayString = _hintText;
                textColor = Color.Gray;
                hasText = false;
            }

            // Calculate text position
            Vector2 textSize = FontAssets.MouseText.Value.MeasureString(displayString);
            // The text starts at the left padding (10 px) and is centred vertically with a 5 px
            // downward nudge.
            Vector2 pos = dimensions.Position() + new Vector2(PaddingLeft, (dimensions.Height - textSize.Y) * 0.5f + 5);

            // Draw the text
            spriteBatch.DrawString(FontAssets.MouseText.Value, displayString, pos, textColor);

            // Draw cursor if focused
            if (_focused && hasText)
            {
                if (_tick / 20 % 2 == 0)
                {
                    // The cursor's x offset is the measured width of the text before _cursor,
                    // which is the whole string.
                    pos.X += FontAssets.MouseText.Value.MeasureString(_text.Substring(0, _cursor)).X;
                    spriteBatch.DrawString(FontAssets.MouseText.Value, "|", pos, Color.White);
                }
            }
        }
    }
}
