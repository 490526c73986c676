/*
 * A GUI item that draws one fixed string in white at a set screen position, using the parent GUI's
 * sprite batch and default font.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameScreensAndMenus
{
    internal class GUITextBox : GUIItem
    {
        Vector2 positionOfText;
        string Text;
        Color colour;

        internal GUITextBox(float left, float top, string text) : this(new Vector2(left,top), text)
        {

        }

        internal GUITextBox(Vector2 position, string text)
        {
            positionOfText = position;
            Text = text;
            colour = Color.White;

        }

        /// <summary>
        /// Begins and ends its own batch, so parentGUI must be set first, and it must not be called
        /// while that batch is already between Begin and End.
        /// </summary>
        internal override void Draw()
        {
            parentGUI.spriteBatch.Begin();
            parentGUI.spriteBatch.DrawString(parentGUI.defaultFont, Text, positionOfText, colour);
            parentGUI.spriteBatch.End();
        }

    }
}
