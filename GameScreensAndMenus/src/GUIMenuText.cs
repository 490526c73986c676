/*
 * A menu entry that draws a single line of text and reports accept and cancel presses to
 * subscribed handlers. Draw takes its position and colour from the parent GUI's transition state
 * and uses its own sprite batch on each call. Update raises MenuItemAccepted with the pressing
 * pad's index and MenuItemCancelled with no arguments.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using QualeTor;

namespace GameScreensAndMenus
{
    class GUIMenuText : GUIMenuItem
    {
        private string Text;
        private Color colour;
        private Color selectedColour;
        private bool isSelected;

        internal event MenuItemEventHandler MenuItemAccepted;
        internal event MenuItemEventHandler MenuItemCancelled;

        internal override void SetIsSelected(bool isselected)
        {
            isSelected = isselected;
        }

        /// <summary>
        /// Delegates to the Vector2 constructor.
        /// </summary>
        internal GUIMenuText(float left, float top, string text)
            : this(new Vector2(left, top), text)
        {
        }

        internal GUIMenuText(Vector2 position, string text)
        {
            this.positionOfText = position;
            this.Text = text;
            this.colour = Color.DarkGray;
            this.selectedColour = Color.White;
            this.MenuItemAccepted = null;
            this.MenuItemCancelled = null;
        }

        /// <summary>
        /// Takes effect on the next Draw.
        /// </summary>
        public void SetText(string str)
        {
            this.Text = str;
        }

        internal override void Draw()
        {
            Vector2 pos = new Vector2();
            Color blendColour = new Color();
            float percentage = 1.0f; // 0-1 assuming going in
            if (this.parentGUI.transitionState == GUIItemTransitionState.GoingIn)
            {
                // Going in and going out each read the transition progress from the parent and use
                // the matching blend.
                percentage = this.parentGUI.GetTransitionPosition();
                pos = this.positionAndColour.GetBlendInPosition(percentage);
                blendColour = this.positionAndColour.GetBlendInColour(percentage);
            }
            else if (this.parentGUI.transitionState == GUIItemTransitionState.GoingOut)
            {
                percentage = this.parentGUI.GetTransitionPosition();
                pos = this.positionAndColour.GetBlendOutPosition(percentage);
                blendColour = this.positionAndColour.GetBlendOutColour(percentage);
            }
            else
            {
                // Outside a transition the item is drawn fully blended in, at its final position
                // and colour.
                percentage = 1;
                pos = this.positionAndColour.GetBlendInPosition(percentage);
                blendColour = this.positionAndColour.GetBlendInColour(percentage);
            }

            // Unselected text keeps only the alpha of the blend colour; selected text uses the
            // blend colour unchanged.
            if(!isSelected)
                blendColour = GUITextColour.NotSelected(blendColour.A);

            this.parentGUI.spriteBatch.Begin();
            // Scaled by scaleText around the top-left corner, since the origin is zero.
            this.parentGUI.spriteBatch.DrawString(
                this.parentGUI.defaultFont,
                this.Text,
                pos,
                blendColour,
                0f,
                Vector2.Zero,
                this.scaleText,
                SpriteEffects.None,
                0);
            this.parentGUI.spriteBatch.End();
        }

        internal override void Update(Joypad joypad)
        {
            if (joypad.uiInfo.AcceptPressed)
            {
                if (this.MenuItemAccepted != null)
                {
                    // The arguments carry the PlayerIndex of the pad that pressed accept, so
                    // handlers can tell which player chose the item.
                    MenuItemEventArgs e = new MenuItemEventArgs(joypad.PortIndex);
                    this.MenuItemAccepted(this, e);
                }
            }

            if (joypad.uiInfo.CancelPressed)
            {
                if (this.MenuItemCancelled != null)
                {
                    this.MenuItemCancelled(this, null);
                }
            }
        }
    }
}
