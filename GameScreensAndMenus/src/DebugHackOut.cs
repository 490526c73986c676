/*
 * Declares an empty class with a constructor that does nothing and no state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;

namespace GameScreensAndMenus
{
    class DebugHackOut
    {
        public DebugHackOut()
        {
        }
    }
}
