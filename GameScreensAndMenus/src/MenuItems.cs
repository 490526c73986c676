/*
 * Declares the delegate type used for menu item events.
 */
using System;


namespace GameScreensAndMenus
{
    public delegate void MenuItemEventHandler(Object sender, MenuItemEventArgs e);
}
