/*
 * Holds the rectangle, text and display options for one immediate-mode GUI text box. The update
 * methods set its position and text and make it visible. doMessageBox, called from OnGUI each
 * frame, draws it as a label or as a styled box with an optional OK button that hides it. As a
 * struct, it is copied on assignment.
 */
using UnityEngine;

public struct MessageBox
{
    public Rect textBox;
    public string text;
    public bool isVisible;
    public bool useBox;
    public string textStyle;
    public bool okButton;
    public bool useDefaultGraphics;

    public MessageBox(int x, int y, int w, int h, string txt, string style = null, bool box = false, bool hasOKButton = false)
    {
        textBox = new Rect(x, y, w, h);
        text = txt;
        // New boxes start hidden, and the update methods turn them on.
        isVisible = false;
        textStyle = style;
        useBox = box;
        okButton = hasOKButton;
        useDefaultGraphics = true;
    }

    public void updateMessageBox(int x, int y, int w, int h, string txt)
    {
        textBox = new Rect(x, y, w, h);
        text = txt;
        isVisible = true;
    }

    public void updateMessageBoxPos(int x, int y)
    {
        textBox.x = x;
        textBox.y = y;
        isVisible = true;
    }

    public void updateMessageBox(int w, int h, string txt)
    {
        // Centres the box on screen and wraps the text to its width.
        textBox = new Rect(Screen.width / 2 - w / 2, Screen.height / 2 - h / 2, w, h);
        text = txt;

        formatText();

        isVisible = true;
    }

    public void disableTextBox()
    {
        text = string.Empty;
        isVisible = false;
    }

    private void formatText()
    {
        string[] words = text.Split(' ');
        string curLine = string.Empty;
        Vector2 characterSize = new Vector2(12, 12);
        text = string.Empty;

        for (int i = 0; i < words.Length; ++i)
        {
            // Greedy wrap assuming 12 px per character. At a width of 120, "hello big world" fits
            // "hello big " (108 px) and breaks before "world", giving "hello big \nworld ". A word
            // wider than the box still goes on a line by itself, unsplit.
            float length = curLine.Length * characterSize.x + characterSize.x * words[i].Length;

            if (length <= textBox.width)
            {
                curLine += words[i];
                curLine += " ";
            }
            else
            {
                text += curLine;
                text += "\n";

                curLine = string.Empty;
                curLine += words[i];
                curLine += " ";
            }
        }
        text += curLine;
    }

    public void doMessageBox()
    {
        if (!isVisible) return;
        // A box shown some other way (the tutorial box, through its EZ GUI panel) clears
        // useDefaultGraphics.
        if (!useDefaultGraphics) return;

        if (useBox)
        {
            if (textStyle == null)
            {
                GUI.Box(textBox, text);
            }
            else
            {
                GUI.Box(textBox, text, textStyle);
            }

            if (okButton)
            {
                if (GUI.Button(new Rect(textBox.x + textBox.width / 2 - 30, textBox.y + (textBox.height - 45), 60, 40), "OK"))
                {
                    // Set on the box being drawn, so a box drawn through a field stays hidden in
                    // that field.
                    isVisible = false;
                }
            }
        }
        else
        {
            GUI.Label(textBox, text);
        }
    }
}
