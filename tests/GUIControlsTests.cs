/*
 * Checks the debug button grid on a 1080x1920 screen. Buttons fill a row from left to right before
 * starting the next row, and the last of the _Rows * _Cols buttons ends above the log box.
 */
using UnityEngine;
using Xunit;

public class GUIControlsTests
{
    [Fact]
    public void ButtonsRunLeftToRightThenDownAndStayAboveTheLogBox()
    {
        GUIControls._screenWidth = 1080f;
        GUIControls._screenHeight = 1920f;
        Rect first = GUIControls.GetButtonRect(1), second = GUIControls.GetButtonRect(2), third = GUIControls.GetButtonRect(3);
        Assert.Equal(first.y, second.y);
        Assert.True(second.x > first.x);
        Assert.Equal(first.x, third.x);
        Assert.True(third.y >= first.y + first.height);

        Rect last = GUIControls.GetButtonRect(GUIControls._Rows * GUIControls._Cols);
        Assert.True(last.y + last.height <= GUIControls.GetBox().y);
    }
}
