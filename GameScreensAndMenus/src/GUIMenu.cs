/*
 * A vertical menu that tracks the joypad selection and draws a highlight bar that slides behind
 * the selected row. The Add methods put each new item one lineSpacing below the last, record it in
 * an ordered list and in a by-name dictionary, and register it with the parent GUI. Update moves
 * the selection, tells every item whether it is selected, and passes input only to the selected
 * item. Draw moves the bar towards the selected row by at most 4 pixels per call and records when
 * it has arrived. MoveUp and MoveDown read that record, so the selection is locked while the bar
 * travels, unless the move goes back to the item just left. LoadContent must run before Draw,
 * because it builds the bar texture with the parent GUI's graphics device.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;


namespace GameScreensAndMenus
{
    // This sits in the GameScreensAndMenus because it sets the 
    // example here which other guis can use

    class GUIMenu : GUIMenuItem
    {
        /// <summary>
        /// List order is display order, and currentMenuItem and lastMenuItem are indexes into this
        /// list.
        /// </summary>
        internal List<GUIMenuItem> menuItems;
        /// <summary>
        /// Keys must be unique, because Dictionary.Add throws on a duplicate name.
        /// </summary>
        Dictionary<string, GUIMenuItem> menuItemsByName;
        int currentMenuItem;
        /// <summary>
        /// The previous selection. MoveUp and MoveDown compare against it to allow a reversal while
        /// the bar is still moving.
        /// </summary>
        int lastMenuItem;


        Vector2 positionMenuBox;
        float lineSpacing;

        internal event EventHandler  MenuSelectionHasMovedUp;
        internal event EventHandler  MenuSelectionHasMovedDown;
        internal event EventHandler  MenuSelectionHasBeenAccepted;
        internal event EventHandler  MenuSelectionHasBeenCancelled;

        Texture2D menuSelectBar;
        /// <summary>
        /// Y of the bar in pixels. Draw moves it towards the row of currentMenuItem.
        /// </summary>
        int menuSelectBarPosition;
        /// <summary>
        /// Written only by Draw (and set true at construction). MoveUp and MoveDown use it as their
        /// gate.
        /// </summary>
        bool menuSelectBarFinishedMoving;

        public bool HackDontDrawSelectorBar;

        /// <summary>
        /// xx and yy are the top-left of the first row, and the bar starts level with that row.
        /// </summary>
        internal GUIMenu(float xx, float yy, float linespacing)
        {
            menuItems = new List<GUIMenuItem>();
            menuItemsByName = new Dictionary<string, GUIMenuItem>();
            currentMenuItem = 0;
            lastMenuItem = 0;


            positionMenuBox = new Vector2(xx,yy);
            lineSpacing = linespacing;

            MenuSelectionHasMovedUp = null;
            MenuSelectionHasMovedDown = null;
            MenuSelectionHasBeenAccepted = null;
            MenuSelectionHasBeenCancelled = null;

            menuSelectBar = null;
            menuSelectBarPosition = (int)yy;
            menuSelectBarFinishedMoving = true;

            HackDontDrawSelectorBar = false;
        }

        internal override void Update(Joypad joypad)
        {
            // Both are checked, so if both are pressed in the same frame, down is handled first
            // and then up, which the moving-bar gate may block.
            if (joypad.uiInfo.DownPressed) MoveDown();
            if (joypad.uiInfo.UpPressed) MoveUp();

            for (int i = 0; i < menuItems.Count; i++)
            {

                // SetIsSelected(bool) is used because the menu item that just stopped
                // being targeted has to be told as well, so every item knows whether
                // it is the active one without asking its parent.

                menuItems[i].SetIsSelected(i == currentMenuItem);

                if (i == currentMenuItem)
                {
                    // Only the selected item gets the joypad, so the other items never see input.
                    menuItems[i].Update(joypad);
                }
            }
        }

        /// <summary>
        /// Snaps both the selection and the bar straight to the first row, with no slide.
        /// </summary>
        public void SetMenuPositionToFirst()
        {
            currentMenuItem = 0;
            lastMenuItem = 0;
            menuSelectBarPosition = (int)positionMenuBox.Y;
        }

        private void MoveDown()
        {
            // skip is true when moving down returns to the item just left. Example: after moving
            // up from 2 to 1 (last = 2, current = 1), pressing down during the slide is allowed.
            bool skip = lastMenuItem == currentMenuItem + 1;
            if (!menuSelectBarFinishedMoving && !skip)
            {
                // Don't do anything while the selector is moving - can only move in one
                // direction at a time
                return;
            }

            int totalItems = menuItems.Count;

            // Stops at the last item with no wrap. On an empty list, totalItems − 1 is −1, so
            // nothing moves. The event fires only when the index really changes.
            if (currentMenuItem < totalItems - 1)
            {
                lastMenuItem = currentMenuItem;
                ++currentMenuItem;
                
                if(MenuSelectionHasMovedDown != null)
                {
                    // Raised with null event args.
                    MenuSelectionHasMovedDown(this, null);
                }
            }
        }

        private void MoveUp()
        {
            bool skip = lastMenuItem == currentMenuItem - 1;
            if (!menuSelectBarFinishedMoving && !skip)
            {
                // Don't do anything while the selector is moving - can only move in one
                // direction at a time
                return;
            }

            int totalItems = menuItems.Count;

            // Stops at index 0 with no wrap.
            if (currentMenuItem > 0)
            {
                lastMenuItem = currentMenuItem;
                currentMenuItem--;
                
                if (MenuSelectionHasMovedUp != null)
                {
                    MenuSelectionHasMovedUp(this, null);
                }
            }
        }

        internal override void LoadContent(ContentManager content)
        {
            // The texture is 256 wide and one line tall, sized from lineSpacing at load time.
            // Later spacing changes do not rebuild it; Draw stretches it to the current spacing.
            var width = 256;
            var height = (int)lineSpacing;

            menuSelectBar = new Texture2D(
                parentGUI.graphicsDevice,
                width,
                height,
                1,
                TextureUsage.None,
                SurfaceFormat.Color);

            var c = new Color[width * height];

            float val = 0.3f;

            float offset = 0.0f;

            float range = 0.5f;

            for(int j = 0; j < height; ++j)
            {
                for(int i = 0; i < width; ++i)
                {
                    // This makes an alpha ramp: val = i / 128, clamped to 1, and alpha = val ×
                    // 0.5. For example, i = 64 gives alpha 0.25, and every i from 128 up gives
                    // 0.5. The left half fades in and the right half stays flat.
                    val = i / (width * 0.5f);

                    if (val > 1.0f)
                    {
                        val = 1.0f;
                    }

                    c[j * width + i] = new Color(new Vector4(1.0f, 1.0f, 1.0f, offset + val * range));
                }
            }

            menuSelectBar.SetData(c);
        }

        void AddMenuItem(string name, GUIMenuItem item)
        {
            // Set to the item's place in the list at the time it is added.
            item.indexInMenu = this.menuItems.Count;
            menuItemsByName.Add(name, item);
            menuItems.Add(item);
            // The parent GUI gets the item too, as well as this menu's own collections.
            parentGUI.AddItem(item);
        }

        /// <summary>
        /// Returns null for a name that is not registered.
        /// </summary>
        GUIMenuItem FindMenuItem(string name)
        {
            GUIMenuItem itemOut = null;
            bool didFind = menuItemsByName.TryGetValue(name, out itemOut);
            if (!didFind)
            {
                itemOut = null;
            }

            return itemOut;
        }

        /// <summary>
        /// Null when the name is unknown or the item is not a slider.
        /// </summary>
        public GUIMenuSlider GetSlider(string name)
        {
            var item = FindMenuItem(name);

            var slider = item as GUIMenuSlider;

            return slider;
        }

        /// <summary>
        /// This overload uses the displayed text as the lookup name, so two items with the same
        /// text would collide in the dictionary.
        /// </summary>
        internal void AddMenuTextItem(string  text, MenuItemEventHandler eventHandler)
        {
            // Placed under the existing items. For example, with yy 220 and spacing 23, the third
            // item (count 2) sits at 266.
            float itemYPos = this.positionMenuBox.Y + (menuItems.Count * lineSpacing);

            GUIMenuText item = new GUIMenuText(positionMenuBox.X, itemYPos, text);
            item.indexInMenu = this.menuItems.Count;
 
            if (eventHandler != null)
            {
                item.MenuItemAccepted += eventHandler;
            }
            
            AddMenuItem(text, item);
        }

        internal void AddMenuTextItem(string  menuItemName, string menuText, MenuItemEventHandler eventHandler)
        {
            float itemYPos = this.positionMenuBox.Y + (menuItems.Count * lineSpacing);

            GUIMenuText item = new GUIMenuText(positionMenuBox.X, itemYPos, menuText);
            item.indexInMenu = this.menuItems.Count;

            if (eventHandler != null)
            {
                item.MenuItemAccepted += eventHandler;
            }
                    
            AddMenuItem(menuItemName, item);
        }

        /// <summary>
        /// After removal the index is clamped to the last item; emptying the list leaves it at −1.
        /// Remaining items keep their Y positions and indexInMenu until they are laid out again.
        /// </summary>
        internal void RemoveMenuTextItem(string menuItemName)
        {
            var temp = FindMenuItem(menuItemName);

            menuItemsByName.Remove(menuItemName);
            menuItems.Remove(temp);
            parentGUI.RemoveItem(temp);
            if (currentMenuItem >= menuItems.Count) { currentMenuItem = menuItems.Count - 1; }

        }

        /// <summary>
        /// useDpadControlOnly is passed straight to the slider.
        /// </summary>
        internal void AddMenuSliderWithStringValues(string menuItemName, string menuHeadingText, 
            float sliderTextElementsOffset, bool useDpadControlOnly, params string[] sliderTextElements)
        {
            float itemYPos = this.positionMenuBox.Y + (menuItems.Count * lineSpacing);

            GUIMenuSlider item = new GUIMenuSlider(positionMenuBox.X, itemYPos, menuHeadingText,
                    sliderTextElements, sliderTextElementsOffset, useDpadControlOnly);

            AddMenuItem(menuItemName, item);
        }


        /// <summary>
        /// Same as the overload above, with useDpadControlOnly false.
        /// </summary>
        internal void AddMenuSliderWithStringValues(string menuItemName, string menuHeadingText,
            float sliderTextElementsOffset, params string[] sliderTextElements)
        {
            AddMenuSliderWithStringValues(menuItemName, menuHeadingText, sliderTextElementsOffset,
                false, sliderTextElements);
        }

        internal void AddMenuSliderWithNumericValues(string menuItemName, string menuHeadingText,
            int minValue, int maxValue, int startValue, float valueTextOffet)
        {
            float itemYPos = this.positionMenuBox.Y + (menuItems.Count * lineSpacing);

            GUIMenuSlider item = new GUIMenuSlider(positionMenuBox.X, itemYPos, menuHeadingText,
                minValue, maxValue, startValue, valueTextOffet);

            AddMenuItem(menuItemName, item);
        }

        internal void AddMenuSliderWithGraphicalSegments(string menuItemName, string menuHeadingText,
            int numSegments, int numSegmentsSetAtStart, float valueTextOffet)
        {
            float itemYPos = this.positionMenuBox.Y + (menuItems.Count * lineSpacing);

            GUIMenuSlider item = new GUIMenuSlider(positionMenuBox.X, itemYPos, menuHeadingText,
                numSegments, numSegmentsSetAtStart, valueTextOffet);

            AddMenuItem(menuItemName, item);
        }

        /// <summary>
        /// Recomputes only the Y of each item from its list index; X stays as it was.
        /// </summary>
        internal void SetLineSpacing(float linespacing)
        {

            lineSpacing = linespacing;
            int i = 0;
            foreach(var mi in menuItems)
            {

                var pos = mi.GetPosition();
                pos.Y = positionMenuBox.Y + (i * lineSpacing);
                mi.SetPosition(pos);
                ++i;
            }
        }

        /// <summary>
        /// For each item, sets the laid-out position plus X offsets moveInFrom and moveOutTo as its
        /// transition positions. Each item's transition starts stagger later than the one before.
        /// The end is min(start + per, 1), worked out before start is clamped to 1 − per. With
        /// stagger 0.1 and per 0.3: item 0 runs 0–0.3, item 1 runs 0.1–0.4, and item 8 (start 0.8)
        /// runs 0.7–1.0.
        /// </summary>
        internal void SetTransitions(float linespacing, 
                                        float moveInFrom, 
                                        float moveOutTo, 
                                        float stagger, 
                                        float menuItemTransitionTimePer)
        {
            lineSpacing = linespacing;
            int i = 0;

            Vector2 pos;

            Vector2 redSlant = new Vector2(moveInFrom, 0.0f);
            Vector2 redSlant2 = new Vector2(moveOutTo, 0.0f);


            Vector4 selectedMenuItemColour = Color.Orange.ToVector4();
            Vector4 unSelectedMenuItemColour = new Vector4(
                selectedMenuItemColour.X,
                selectedMenuItemColour.Y,
                selectedMenuItemColour.Z,
                0.0f);

            float startTime = 0.0f;

            selectedMenuItemColour = new Color(255, 137, 32).ToVector4();
            selectedMenuItemColour = new Color(255, 151, 59).ToVector4();
            // The colour given to items is (255, 151, 59) when selected. The other two states use
            // the same RGB with alpha 0.
            unSelectedMenuItemColour = new Vector4(
                selectedMenuItemColour.X,
                selectedMenuItemColour.Y,
                selectedMenuItemColour.Z,
                0.0f);



            foreach (var mi in menuItems)
            {

                pos = mi.GetPosition();
                pos.Y = positionMenuBox.Y + (i * lineSpacing);
                mi.SetPosition(pos);

                mi.positionAndColour.SetPositions(
                    pos,
                    pos + redSlant,
                    pos + redSlant2);

                var startTime2 = startTime + menuItemTransitionTimePer > 1.0f ? 1.0f : startTime + menuItemTransitionTimePer;
                if (startTime > (1.0f - menuItemTransitionTimePer))
                {       
                    startTime = 1.0f - menuItemTransitionTimePer;
                }

                mi.positionAndColour.SetTimingOfTransition(startTime, startTime2);

                mi.positionAndColour.SetColours(
                selectedMenuItemColour,
                unSelectedMenuItemColour,
                unSelectedMenuItemColour);




                startTime += stagger;
                i++;
            }

        }

        /// <summary>
        /// Lays the items out from (80, 220) at scale 1.5 with spacing linespacing × 1.5, whatever
        /// scale and menuPos are passed in. Both offset positions are +100 in X.
        /// </summary>
        public void ResizeAndPosition(float linespacing, float scale, Vector2 menuPos)
        {
            menuPos = new Vector2(80.0f, 220.0f);

            scale = 1.5f;
            linespacing *= scale;
            lineSpacing = linespacing;
            int i = 0;

            Vector2 pos = new Vector2();

            Vector2 redSlant = new Vector2(100,0);
            Vector2 redSlant2 = new Vector2(100,0);


            Vector4 selectedMenuItemColour = (Color.Orange).ToVector4();
            Vector4 unSelectedMenuItemColour = new Vector4(
                selectedMenuItemColour.X,
                selectedMenuItemColour.Y,
                selectedMenuItemColour.Z,
                0.0f);

            positionMenuBox = menuPos;

            foreach (var mi in menuItems)
            {

                pos.X = positionMenuBox.X;
                pos.Y = positionMenuBox.Y + (i * lineSpacing);
                mi.SetPosition(pos);

                // Each item's text scale is set to the same value used to widen the spacing.
                mi.scaleText = scale;

                mi.positionAndColour.SetPositions(
                    pos,
                    pos + redSlant,
                    pos + redSlant2);

                mi.positionAndColour.SetColours(
                   selectedMenuItemColour,
                   unSelectedMenuItemColour,
                   unSelectedMenuItemColour);

                i++;
            }
        }

        /// <summary>
        /// Draw also moves the bar and unlocks movement, so the bar's speed is tied to how often
        /// Draw is called.
        /// </summary>
        internal override void Draw()
        {

            if (HackDontDrawSelectorBar)
            {
                return;
            }
            var pos = positionMenuBox.X - 100; // The selector box starts 100px to the left of the menu.
            // The pixel row where the bar should rest for the current selection.
            var totalHomeYPos = (int)(positionMenuBox.Y + (currentMenuItem * lineSpacing));

            // For example, moving from a bar at 220 to a target of 266 takes 11 steps of 4 to
            // reach 264, then a snap to 266.
            var maxMoveY = 4;

            if (menuSelectBarPosition < totalHomeYPos)
            {

                if ((menuSelectBarPosition + maxMoveY) < totalHomeYPos)
                {
                    menuSelectBarPosition += maxMoveY;
                }
                else
                {
                    menuSelectBarPosition = totalHomeYPos;
                }
            }
            else if (menuSelectBarPosition > totalHomeYPos)
            {

                if ((menuSelectBarPosition - maxMoveY) > totalHomeYPos)
                {
                    menuSelectBarPosition -= maxMoveY;
                }
                else
                {
                    menuSelectBarPosition = totalHomeYPos;
                }
            }

            var startRange = maxMoveY;

            // The bar counts as arrived within ±3 pixels of its target. The sound plays only on
            // the change from moving to arrived, so once per move.
            if (menuSelectBarPosition < totalHomeYPos + startRange &&
                menuSelectBarPosition > totalHomeYPos - startRange)
            {
                if (!menuSelectBarFinishedMoving)
                {
                    AudioManager.PlayMenuMoveUpDownSound();
                }
                menuSelectBarFinishedMoving = true;
            }
            else
            {
                menuSelectBarFinishedMoving = false;
            }


            parentGUI.spriteBatch.Begin();
            var c = Color.Orange;
            c = new Color(255, 251, 119);
            c = new Color(255, 151, 59);
            // The 256-wide texture is stretched to 800 × lineSpacing and flipped, so the opaque
            // half is on the left and the alpha fades towards the right.
            parentGUI.spriteBatch.Draw(menuSelectBar,
                                       new Rectangle((int)pos, menuSelectBarPosition, 800, (int)lineSpacing),
                                       null,
                                       c,
                                       0.0f,
                                       Vector2.Zero,
                                       SpriteEffects.FlipHorizontally,
                                       0);

            parentGUI.spriteBatch.End();
        }

        /// <summary>
        /// Attaches the handler to a text item or a slider. An unknown name gives null, which fails
        /// both casts, so nothing is attached.
        /// </summary>
        public void HookUpMenuItemAccept(string name, MenuItemEventHandler command)
        {
            var item = FindMenuItem(name);
            var text = item as GUIMenuText;
            if (text != null)
            {
                text.MenuItemAccepted += command;
            }

            var slider = item as GUIMenuSlider;
            if (slider != null)
            {
                slider.MenuItemAccepted += command;
            }
        }

        public void HookUpMenuItemCancel(string name, MenuItemEventHandler command)
        {
            var item = FindMenuItem(name);
            var text = item as GUIMenuText;
            if (text != null)
            {
                text.MenuItemCancelled += command;
            }

            var slider = item as GUIMenuSlider;
            if (slider != null)
            {
                slider.MenuItemCancelled += command;
            }
        }

        /// <summary>
        /// Only sliders raise value changes; other item types are ignored.
        /// </summary>
        public void HookUpSliderHasChange(string name, MenuItemEventHandler command)
        {
            var item = FindMenuItem(name);
            var slider = item as GUIMenuSlider;
            if (slider != null)
            {
                slider.MenuValueChanged += command;
            }
        }
    }
}
