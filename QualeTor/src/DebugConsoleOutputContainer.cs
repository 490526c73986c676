using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace QualeTor
{
    /// <summary>
    /// Console page of output lines, one a name: writing to a name again replaces its line.
    /// Up/Down (or Q/A) scroll.
    /// </summary>
    class DebugConsoleOutputContainer : DebugConsoleModeContainer<KeyValuePair<string, string>>
    {
        internal void WriteVariableToOutputWindow(string name, string text)
        {
            AddItem(name, new KeyValuePair<string, string>(name, text));
        }

        internal override void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont)
        {
            DrawList(spriteBatch, spriteFont, "Output", delegate(int i) { return ItemList[i].Key + ": " + ItemList[i].Value; });
        }

        internal override void HandleUserInput(Keys keyPressed)
        {
            UserInputUpOrDownPressed(keyPressed);
        }
    }
}
