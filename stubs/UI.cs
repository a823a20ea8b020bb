// Stand-in for the host: the game's UI elements, their layout, mouse events and drawing.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ReLogic.Graphics;
using Terraria.GameContent;
using Terraria.UI;

namespace Terraria.UI
{
    /// <summary>A length in pixels plus a share of the parent's inner size.</summary>
    public class StyleDimension
    {
        public float Pixels;
        public float Precent;

        public void Set(float pixels, float precent)
        {
            Pixels = pixels;
            Precent = precent;
        }

        public float GetValue(float containerSize) => Pixels + Precent * containerSize;
    }

    public struct CalculatedStyle
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public CalculatedStyle(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Vector2 Position() => new Vector2(X, Y);
    }

    public class UIMouseEvent
    {
        /// <summary>The deepest element under the cursor, where the event started.</summary>
        public UIElement Target { get; }
        public Vector2 MousePosition { get; }

        public UIMouseEvent(UIElement target, Vector2 mousePosition)
        {
            Target = target;
            MousePosition = mousePosition;
        }
    }

    public class UIElement
    {
        public delegate void MouseEvent(UIMouseEvent evt, UIElement listeningElement);

        public event MouseEvent OnLeftClick;
        public event MouseEvent OnMouseOver;
        public event MouseEvent OnMouseOut;

        public StyleDimension Left = new StyleDimension();
        public StyleDimension Top = new StyleDimension();
        public StyleDimension Width = new StyleDimension();
        public StyleDimension Height = new StyleDimension();
        public StyleDimension MinWidth = new StyleDimension();
        public StyleDimension MinHeight = new StyleDimension();
        public float HAlign;
        public float VAlign;
        public float PaddingLeft;
        public float PaddingRight;
        public float PaddingTop;
        public float PaddingBottom;

        public UIElement Parent { get; private set; }
        protected readonly List<UIElement> Elements = new List<UIElement>();
        private CalculatedStyle _dimensions;
        private bool _initialized;

        public void SetPadding(float pixels)
        {
            PaddingLeft = PaddingRight = PaddingTop = PaddingBottom = pixels;
        }

        public void Append(UIElement element)
        {
            // In this stub, appending neither detaches the element from an earlier parent nor lays
            // it out; in Terraria, Append removes the element from its old parent and recalculates
            // it.
            element.Parent = this;
            Elements.Add(element);
        }

        public CalculatedStyle GetDimensions() => _dimensions;

        /// <summary>
        /// There are no margins in this stub, so the outer dimensions always equal the element's
        /// own; in Terraria, the outer dimensions also include the margins.
        /// </summary>
        public CalculatedStyle GetOuterDimensions() => _dimensions;

        public CalculatedStyle GetInnerDimensions() => new CalculatedStyle(_dimensions.X + PaddingLeft, _dimensions.Y + PaddingTop,
            _dimensions.Width - PaddingLeft - PaddingRight, _dimensions.Height - PaddingTop - PaddingBottom);

        public bool ContainsPoint(Vector2 point) =>
            point.X >= _dimensions.X && point.X < _dimensions.X + _dimensions.Width &&
            point.Y >= _dimensions.Y && point.Y < _dimensions.Y + _dimensions.Height;

        /// <summary>
        /// Lays this element out in its parent's inner area (the screen when it has none), at least
        /// its minimum size, aligned by HAlign and VAlign after its offsets; then its children.
        /// </summary>
        public virtual void Recalculate()
        {
            CalculatedStyle parent = Parent?.GetInnerDimensions() ?? new CalculatedStyle(0f, 0f, Main.screenWidth, Main.screenHeight);
            float width = Math.Max(Width.GetValue(parent.Width), MinWidth.GetValue(parent.Width));
            float height = Math.Max(Height.GetValue(parent.Height), MinHeight.GetValue(parent.Height));
            _dimensions = new CalculatedStyle(parent.X + Left.GetValue(parent.Width) + HAlign * (parent.Width - width),
                parent.Y + Top.GetValue(parent.Height) + VAlign * (parent.Height - height), width, height);
            foreach (UIElement element in Elements)
                element.Recalculate();
        }

        /// <summary>The deepest element under the point, the last appended first; null when not over this one.</summary>
        public UIElement GetElementAt(Vector2 point)
        {
            for (int i = Elements.Count - 1; i >= 0; i--)
            {
                UIElement found = Elements[i].GetElementAt(point);
                if (found != null)
                    return found;
            }
            return ContainsPoint(point) ? this : null;
        }

        /// <summary>Initializes the element the first time, then runs OnActivate every time.</summary>
        public void Activate()
        {
            if (!_initialized)
            {
                _initialized = true;
                OnInitialize();
            }
            // In this stub, only this element is activated; in Terraria, Activate goes on to
            // activate each child as well.
            OnActivate();
        }

        public virtual void OnInitialize()
        {
        }

        public virtual void OnActivate()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
            foreach (UIElement element in Elements)
                element.Update(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            DrawSelf(spriteBatch);
            foreach (UIElement element in Elements)
                element.Draw(spriteBatch);
        }

        protected virtual void DrawSelf(SpriteBatch spriteBatch)
        {
        }

        // Mouse events reach this element's handlers, then each parent's in turn.
        public void LeftClick(UIMouseEvent evt)
        {
            OnLeftClick?.Invoke(evt, this);
            Parent?.LeftClick(evt);
        }

        public void MouseOver(UIMouseEvent evt)
        {
            OnMouseOver?.Invoke(evt, this);
            Parent?.MouseOver(evt);
        }

        public void MouseOut(UIMouseEvent evt)
        {
            OnMouseOut?.Invoke(evt, this);
            Parent?.MouseOut(evt);
        }
    }

    /// <summary>A root element that fills the screen.</summary>
    public class UIState : UIElement
    {
        public UIState()
        {
            Width.Set(0f, 1f);
            Height.Set(0f, 1f);
        }
    }

    public class UserInterface
    {
        private UIElement _lastHover;

        public UIState CurrentState { get; private set; }

        /// <summary>Shows a state (activating and laying it out), or closes the current one with null.</summary>
        public void SetState(UIState state)
        {
            // In this stub, the state being replaced is never deactivated; in Terraria, SetState
            // deactivates the current state before it shows the new one.
            CurrentState = state;
            if (state == null)
                return;
            state.Activate();
            state.Recalculate();
        }

        /// <summary>
        /// Sends mouse-out and mouse-over when the element under the cursor changes, a left click to
        /// that element, then updates the state unless a handler closed it.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (CurrentState == null)
                return;
            Vector2 mouse = Main.MouseScreen;
            UIElement target = CurrentState.GetElementAt(mouse);
            if (target != _lastHover)
            {
                _lastHover?.MouseOut(new UIMouseEvent(_lastHover, mouse));
                target?.MouseOver(new UIMouseEvent(target, mouse));
                _lastHover = target;
            }
            if (Main.mouseLeft)
                target?.LeftClick(new UIMouseEvent(target, mouse));
            CurrentState?.Update(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch, GameTime time) => CurrentState?.Draw(spriteBatch);
    }

    public enum InterfaceScaleType
    {
        UI
    }

    public delegate bool GameInterfaceDrawMethod();

    public class GameInterfaceLayer
    {
        public string Name { get; }

        /// <summary>
        /// In this stub, the scale type is dropped; in Terraria, the layer keeps it and sets the
        /// draw transform from it before drawing.
        /// </summary>
        public GameInterfaceLayer(string name, InterfaceScaleType scaleType)
        {
            Name = name;
        }

        public virtual bool Draw() => true;
    }

    public class LegacyGameInterfaceLayer : GameInterfaceLayer
    {
        private readonly GameInterfaceDrawMethod _drawMethod;

        public LegacyGameInterfaceLayer(string name, GameInterfaceDrawMethod drawMethod, InterfaceScaleType scaleType) : base(name, scaleType)
        {
            _drawMethod = drawMethod;
        }

        public override bool Draw() => _drawMethod();
    }
}

namespace Terraria.GameContent.UI.Elements
{
    public class UIPanel : UIElement
    {
        private static readonly Texture2D Background = new Texture2D("PanelBackground", 1, 1);

        public Color BackgroundColor = new Color(50, 70, 140, 200);

        public UIPanel()
        {
            SetPadding(12f);
        }

        protected override void DrawSelf(SpriteBatch spriteBatch)
        {
            CalculatedStyle dimensions = GetDimensions();
            // In this stub, the panel is one flat rectangle in the background colour; in Terraria,
            // UIPanel draws a bordered background with a separate border colour.
            spriteBatch.Draw(Background, new Rectangle((int)dimensions.X, (int)dimensions.Y, (int)dimensions.Width, (int)dimensions.Height), BackgroundColor);
        }
    }

    public class UIText : UIElement
    {
        private readonly string _text;

        public UIText(string text)
        {
            _text = text;
        }

        public override void Recalculate()
        {
            FitText(this, _text);
            base.Recalculate();
        }

        protected override void DrawSelf(SpriteBatch spriteBatch) => DrawText(spriteBatch, this, _text);

        /// <summary>Makes the element at least as large as the text plus its padding.</summary>
        internal static void FitText(UIElement element, string text)
        {
            Vector2 size = FontAssets.MouseText.Value.MeasureString(text);
            element.MinWidth.Set(size.X + element.PaddingLeft + element.PaddingRight, 0f);
            element.MinHeight.Set(size.Y + element.PaddingTop + element.PaddingBottom, 0f);
        }

        internal static void DrawText(SpriteBatch spriteBatch, UIElement element, string text) =>
            spriteBatch.DrawString(FontAssets.MouseText.Value, text, element.GetInnerDimensions().Position(), Color.White);
    }

    public class UITextPanel<T> : UIPanel
    {
        private readonly T _text;

        public UITextPanel(T text)
        {
            _text = text;
        }

        public override void Recalculate()
        {
            UIText.FitText(this, _text.ToString());
            base.Recalculate();
        }

        protected override void DrawSelf(SpriteBatch spriteBatch)
        {
            base.DrawSelf(spriteBatch);
            UIText.DrawText(spriteBatch, this, _text.ToString());
        }
    }

    public class UIScrollbar : UIElement
    {
        /// <summary>How much of the content is in view, and how much there is.</summary>
        public float ViewSize { get; private set; }
        public float MaxViewSize { get; private set; }

        public void SetView(float viewSize, float maxViewSize)
        {
            ViewSize = viewSize;
            MaxViewSize = maxViewSize;
        }
    }

    /// <summary>Stacks its rows top to bottom and tells its scrollbar how tall they are.</summary>
    public class UIList : UIElement
    {
        private UIScrollbar _scrollbar;

        public void Add(UIElement item)
        {
            Append(item);
            Recalculate();
        }

        public void Clear() => Elements.Clear();

        public void SetScrollbar(UIScrollbar scrollbar) => _scrollbar = scrollbar;

        public override void Recalculate()
        {
            base.Recalculate();
            float top = 0f;
            foreach (UIElement item in Elements)
            {
                // In this stub, rows are stacked with no gap; in Terraria, UIList adds its
                // ListPadding between rows.
                item.Top.Set(top, 0f);
                item.Recalculate();
                top += item.GetOuterDimensions().Height;
            }
            _scrollbar?.SetView(GetInnerDimensions().Height, top);
        }
    }
}
