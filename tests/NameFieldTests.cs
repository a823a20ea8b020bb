/*
 * Checks the save panel's name field, which the constructor opens by setting both corners on tile
 * (1,1). It covers the gray hint, typed text, focus, the cursor blink and button hover, all read
 * back from the recorded draws.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Terramatica.Tests;

public class NameFieldTests : HostTest
{
    public NameFieldTests()
    {
        Session.Run(Cursor(1, 1), "key OemComma", "key OemComma");
    }

    [Fact]
    public void Field_ShowsTheHintThenTypedTextAndFocusFollowsClicksAndTab()
    {
        Assert.Contains(Drawn, call => call.What == "\"Enter a file name\"" && call.Color.Equals(Color.Gray));
        Session.Run("type ab");
        Assert.True(Drew("ab"));

        // The x typed while focus is outside the field is dropped. Clicking the field gives focus
        // back, so only c is added.
        Session.Run(Outside, "click", "type x", NameField, "click", "type c");
        Assert.True(Drew("abc"));
        // Drew matches exact text, so the d typed after Tab never reaches the field, which still
        // shows abc.
        Session.Run("key Tab", "type d");
        Assert.True(Drew("abc"));
    }

    [Fact]
    public void Cursor_BlinksTwentyFramesOnAndTwentyOff()
    {
        Session.Run("type a");
        Assert.True(Drew("|"));
        Session.Run(Enumerable.Repeat("draw", 20).ToArray());
        Assert.False(Drew("|"));
        Session.Run(Enumerable.Repeat("draw", 20).ToArray());
        Assert.True(Drew("|"));
    }

    [Fact]
    public void Buttons_LightenUnderTheCursor()
    {
        Color SaveBackground() => Drawn.Single(call => call.What == "PanelBackground" && call.Position.Equals(new Vector2(321, 310))).Color;
        Color plain = SaveBackground();
        Session.Run(SaveButton);
        Assert.Equal(Color.Lerp(plain, Color.White, 0.5f), SaveBackground());
        Session.Run(Outside);
        Assert.Equal(plain, SaveBackground());
    }
}
