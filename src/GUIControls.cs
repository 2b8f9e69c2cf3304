/*
 * Computes screen rectangles for an immediate-mode button grid in the upper screen and for a log
 * box with scroll arrows and clear and save buttons below it. Padding values are percentages of
 * screen size. Screen size is read once, when the class is first used, so later resolution changes
 * are not seen unless _screenWidth and _screenHeight are set. The clear and save rects are
 * computed on first request and then cached.
 */
using UnityEngine;

public sealed class GUIControls
{
    static Rect clearButtonRect = new Rect(0f, 0f, 0f, 0f);
    static Rect saveButtonRect = new Rect(0f, 0f, 0f, 0f);


    static bool needLogWindow = true;
    /// <summary>
    /// Fraction of screen height kept for the log box at the bottom.
    /// </summary>
    static float logWindowPercent = 0.35f;

    public static float _screenWidth = Screen.width;
    public static float _screenHeight = Screen.height;

    static int _cols = 2;//column number
    public static int _Cols { get { return _cols; } set { _cols = value; } }

    static int _rows = 8;//row number
    public static int _Rows { get { return _rows; } set { _rows = value; } }
    
    static float _borderPad = 5f;//button screen border
    static float _colsPad = 1.5f;//button space between columns
    static float _rowPad = 1.5f;//button space between rows

    public static float[] GetButtonDimensions()
    {
        float[] buttonDimension = new float[2];

        float logHeight = needLogWindow ? _screenHeight * logWindowPercent : 0f;

        // Trace with a 1000x800 screen, 2 columns and 8 rows: width = (1000 - 50 - 15) / 2 =
        // 467.5, and height = (800 - 280 - 40 - 84) / 8 = 49.5.
        buttonDimension[0] = (_screenWidth - (_screenWidth * _borderPad * 0.01f) - ((_Cols - 1) * _screenWidth * _colsPad * 0.01f)) / _Cols;
        buttonDimension[1] = (_screenHeight - logHeight - _screenHeight * _borderPad * 0.01f - ((_Rows - 1) * _screenHeight * _rowPad * 0.01f)) / _Rows;

        return buttonDimension;
    }

    public static float[] GetButtonPosition(int row, int col)
    {
        float[] buttonPos = new float[2];
        float[] buttonDim = GetButtonDimensions();

        // Row and column are 1-based, and half the border sits before the first button; column 2
        // on a 1000-wide screen starts at 25 + 467.5 + 15 = 507.5.
        buttonPos[0] = _screenWidth * _borderPad * 0.01f * 0.5f + ((buttonDim[0] + _screenWidth * _colsPad * 0.01f) * (col - 1));
        buttonPos[1] = _screenHeight * _borderPad * 0.01f * 0.5f + ((buttonDim[1] + (_screenHeight) * _rowPad * 0.01f) * (row - 1));

        return buttonPos;
    }


    public static Rect GetButtonRect(int num)
    {
        // Maps a 1-based button number to a row-major row and column; with 2 columns, 1 gives row
        // 1 col 1, 2 gives row 1 col 2, and 3 gives row 2 col 1.
        int[] matrixPos = new int[] { num / _Cols, num % _Cols };
        matrixPos[0] = (num % _Cols) == 0 ? matrixPos[0] : matrixPos[0] + 1;
        matrixPos[1] = matrixPos[1] == 0 ? _Cols : matrixPos[1];

        float[] buttonDim = GetButtonDimensions();

        float[] buttonPos = GetButtonPosition(matrixPos[0], matrixPos[1]);

        return new Rect(buttonPos[0], buttonPos[1]+20f, buttonDim[0], buttonDim[1]);

    }

    public static Rect GetBox()
    {
        float height = needLogWindow ? _screenHeight * logWindowPercent - _screenHeight * _borderPad * 0.01f : 0f;
        float width = needLogWindow ? _screenWidth - _screenWidth * _borderPad * 0.01f * 2f : 0f;

        float boxY = needLogWindow ? _screenHeight * (1 - logWindowPercent) - (_rowPad * .01f * .5f): 0f;
        float boxX = needLogWindow ? _screenWidth * _borderPad * 0.01f : 0f;


        return new Rect(boxX, boxY, width, height);
    }


    public static Rect GetArrowRect(int off)
    {
        Rect boxRect = GetBox();

        float arrowRectHeight = _screenHeight * 0.05f;
        float arrowRectWidth = _screenWidth * 0.05f;

        float arrowRectX = boxRect.width - arrowRectWidth + (_screenWidth * 0.025f);
        // An argument of -1 places the arrow at the top of the log box; any other value places it
        // near the bottom.
        float arrowRectY = off == -1 ? 0f : boxRect.height - (arrowRectHeight ) - (_screenHeight * 0.02f);

        float arrowRectYCoord = boxRect.y + (_screenHeight * 0.01f) + arrowRectY;

        return new Rect(arrowRectX, arrowRectYCoord, arrowRectWidth, arrowRectHeight);

    }

    public static Rect GetClearButtonRect()
    {
        // A zero rect means not yet computed. The button is placed between the two arrows, a third
        // of the way down.
        if (clearButtonRect == new Rect(0f, 0f, 0f, 0f))
        {
            Rect previousArrowRect = GetArrowRect(-1);
            Rect nextArrowRect = GetArrowRect(1);

            clearButtonRect = new Rect((previousArrowRect.x + nextArrowRect.x) * .5f, previousArrowRect.y + (nextArrowRect.y - previousArrowRect.y) * 0.33f, (previousArrowRect.width + nextArrowRect.width) * .5f, (previousArrowRect.height + nextArrowRect.height) * .5f);
        }

        return clearButtonRect;
    }

    public static Rect GetSaveButtonRect()
    {
        // Same as the clear button but two thirds of the way down, so the two buttons stack
        // between the arrows.
        if (saveButtonRect == new Rect(0f, 0f, 0f, 0f))
        {
            Rect previousArrowRect = GetArrowRect(-1);
            Rect nextArrowRect = GetArrowRect(1);

            saveButtonRect = new Rect((previousArrowRect.x + nextArrowRect.x) * .5f, previousArrowRect.y + (nextArrowRect.y - previousArrowRect.y) * 0.67f, (previousArrowRect.width + nextArrowRect.width) * .5f, (previousArrowRect.height + nextArrowRect.height) * .5f);
        }

        return saveButtonRect;
    }


}
