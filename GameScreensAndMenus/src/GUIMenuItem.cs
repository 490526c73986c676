/*
 * A menu entry that stores where its text sits, its text scale and its slot in the menu, and works
 * out where and in what colour to draw itself while its parent GUI slides in or out.
 * GetTransitionPositionAndColour reads the inherited parentGUI's transition state and progress,
 * then passes that progress to the positionAndColour helper, which returns the blended position
 * and colour.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameScreensAndMenus
{
    internal class GUIMenuItem : GUIItem
    {
        internal int indexInMenu = 0;
        protected Vector2 positionOfText = new Vector2();
        /// <summary>
        /// Supplies the blend-in and blend-out positions and colours for a given progress value.
        /// </summary>
        internal GUIMenuItemPositionAndColorTransitions positionAndColour = new GUIMenuItemPositionAndColorTransitions();
        internal float scaleText = 1f;
        internal GUIMenuItem() { }

        /// <summary>
        /// Does nothing in the base item; selectable subclasses can override it.
        /// </summary>
        internal virtual void SetIsSelected(bool isselected) { }
        internal virtual void SetPosition(float x, float y) { positionOfText = new Vector2(x, y); }
        internal virtual void SetPosition(Vector2 pos) { positionOfText = pos; }
        internal virtual Vector2 GetPosition() { return positionOfText; }

        internal void GetTransitionPositionAndColour(out Vector2 transitionsPos, out Color transitionColour)
        {
            float slideOutAmount = 1.0f;

            // Blend-in values are used while the GUI goes in and blend-out values while it goes
            // out, both at the GUI's current transition progress.
            if (parentGUI.transitionState == GUIItemTransitionState.GoingIn)
            {
                slideOutAmount = parentGUI.GetTransitionPosition();
                transitionsPos = positionAndColour.GetBlendInPosition(slideOutAmount);
                transitionColour = positionAndColour.GetBlendInColour(slideOutAmount);
            }
            else if (parentGUI.transitionState == GUIItemTransitionState.GoingOut)
            {
                slideOutAmount = parentGUI.GetTransitionPosition();
                transitionsPos = positionAndColour.GetBlendOutPosition(slideOutAmount);
                transitionColour = positionAndColour.GetBlendOutColour(slideOutAmount);
            }
            else
            {
                // When the GUI is neither going in nor out, the blend-in result at 1.0 is used,
                // which is the fully arrived position and colour.
                slideOutAmount = 1.0f;
                transitionsPos = positionAndColour.GetBlendInPosition(slideOutAmount);
                transitionColour = positionAndColour.GetBlendInColour(slideOutAmount);
            }
        }
    }
}
