/*
 * Holds the console's commands in the base mode-container list, keyed by command name, and draws
 * their names under the "Commands" heading. Enter calls the selected command's delegate, and every
 * other key goes to the base class's Up/Down selection.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace QualeTor
{
    /// <summary>
    /// Console page of registered commands: Up/Down (or Q/A) select, Enter runs the selected one.
    /// </summary>
    class DebugConsoleCommandsContainer : DebugConsoleModeContainer<KeyValuePair<string, DebugConsoleCommandDelegate>>
    {
        internal void RegisterCommand(string commandName, DebugConsoleCommandDelegate command)
        {
            AddItem(commandName, new KeyValuePair<string, DebugConsoleCommandDelegate>(commandName, command));
        }

        internal override void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont)
        {
            DrawList(spriteBatch, spriteFont, "Commands", delegate(int i) { return ItemList[i].Key; });
        }

        internal override void HandleUserInput(Keys keyPressed)
        {
            // The count check keeps Enter on an empty page from indexing ItemList, and the return
            // keeps Enter from reaching the selection handling.
            if (keyPressed == Keys.Enter && ItemList.Count > 0)
            {
                ItemList[itemIndexing].Value();
                return;
            }
            UserInputUpOrDownPressed(keyPressed);
        }
    }
}
