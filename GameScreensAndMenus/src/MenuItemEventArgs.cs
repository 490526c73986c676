/*
 * Event arguments that carry the PlayerIndex of the pad that triggered a menu event.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameScreensAndMenus
{
    public class MenuItemEventArgs : EventArgs
    {
		private PlayerIndex playerIndex;
		public PlayerIndex PortIndex
		{
			get{ return playerIndex; }
		}

		public MenuItemEventArgs(PlayerIndex index)
		{
			this.playerIndex = index;
		}
    }
}
