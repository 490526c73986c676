/*
 * The base class for GUI elements. The owning GUI sets parentGUI and focus; derived items override
 * the empty LoadContent, Update and Draw hooks as needed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;



namespace GameScreensAndMenus
{
    internal class GUIItem
    {
        internal GUI parentGUI;
        internal bool hasFocus;

        internal GUIItem()
        {
            parentGUI = null;
            hasFocus = false;
        }

        internal virtual void LoadContent(ContentManager content) { }
        internal virtual void Update(Joypad joypad) { }
        internal virtual void Draw() { }


    }
}
