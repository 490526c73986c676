/*
 * A menu entry that lets the player step a value left or right. The value is an index into a list
 * of strings, an integer between a minimum and maximum, or a row of segments from zero to a count.
 * The three constructors share InitialiseToDefaultValues, which clears every field, so each
 * constructor sets its own range and start value only after that call. Update reads one joypad
 * state per call, moves sliderValueOrIndex by one within its bounds and raises the change,
 * direction, accept and cancel events. Draw renders the heading, the current value and either
 * pulsing arrows or the segment row. All sliders share the static widgets atlas, which
 * LoadWidgetGraphics fills before any slider draws.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using QualeTor;

namespace GameScreensAndMenus
{
    class GUIMenuSlider : GUIMenuItem
    {
        /// <summary>
        /// Shared by every slider instance; DrawWidget uses index 0 for the arrows and index 1 for
        /// the segments, which follows the order in which LoadWidgetGraphics adds the two regions.
        /// </summary>
        public static QualeTor.GUIWidgets widgets;

        private string TextHeading;
        private GUIMenuSliderType sliderType;
        private string[] stringSliderItems;
        /// <summary>
        /// sliderValueOrIndex is the list position for String sliders and the value itself for
        /// Numeric and NumericGraphical ones. The min and max bound only the numeric kinds, and for
        /// NumericGraphical the max is the segment count.
        /// </summary>
        private int numericSliderMin, numericSliderMax, sliderValueOrIndex;
        private Color colour;
        private Color selectedColour;
        private bool isSelected;
        
        internal event MenuItemEventHandler MenuItemAccepted;
        /// <summary>
        /// Raised on every step in either direction, just before the direction-specific event.
        /// </summary>
        internal event MenuItemEventHandler MenuValueChanged;
        internal event MenuItemEventHandler MenuItemCancelled;
        internal event MenuItemEventHandler MenuValueDecremented;
        internal event MenuItemEventHandler MenuValueIncremented;

        /// <summary>
        /// Scales the arrow widgets while the slider is selected; it is advanced once per draw.
        /// </summary>
        private CycleFloat widgetWobble;
        /// <summary>
        /// Horizontal distance from the heading's position to where the value text, arrows or
        /// segments begin.
        /// </summary>
        private float SelectionTextOffsetPosition;

        /// <summary>
        /// When true, Update reads only the D-pad flags, and only String sliders respond to left
        /// and right.
        /// </summary>
        bool useDPadForControlOnly;

        static GUIMenuSlider()
        {
            widgets = new GUIWidgets();
        }

        /// <summary>
        /// Loads the GUISliderGraphics texture and registers two source regions: 55x64 at the left
        /// edge, and 84x64 starting at x 58. They are paired with the vectors (27.5, 32) and (13,
        /// 32).
        /// </summary>
        public static void LoadWidgetGraphics(ContentManager content)
        {
            widgets.LoadTexture(content, "GUISliderGraphics");
            widgets.AddWidgetProperties(new Rectangle(0, 0, 55, 64), new Vector2(55 / 2.0f, 64 / 2.0f));
            widgets.AddWidgetProperties(new Rectangle(58, 0, 84, 64), new Vector2(26.0f / 2, 64 / 2.0f));
        }
        
        /// <summary>
        /// The index starts at 0 from InitialiseToDefaultValues, so stringItems needs at least one
        /// entry for Draw to index. useDpadOnly is assigned after that call because the call resets
        /// it to false.
        /// </summary>
        internal GUIMenuSlider(float left, float top, string textHeading, string[] stringItems, float selectionTextPositionOffset, bool useDpadOnly)
        {
            InitialiseToDefaultValues(left, top, textHeading, selectionTextPositionOffset, GUIMenuSliderType.String);
            this.stringSliderItems = stringItems;
            this.useDPadForControlOnly = useDpadOnly;
        }

        /// <summary>
        /// Min and max are stored after InitialiseToDefaultValues, which zeroes them. Example: min
        /// 0, max 10 and start 12 gives a start value of 0.
        /// </summary>
        internal GUIMenuSlider(float left, float top, string textHeading, 
            int minValue, int maxValue, int startValue, float selectionTextPositionOffset)
        {
            InitialiseToDefaultValues(left, top, textHeading, selectionTextPositionOffset, GUIMenuSliderType.Numeric);
            this.numericSliderMin = minValue;
            this.numericSliderMax = maxValue;
            // Start values outside the range are replaced by the minimum.
            this.sliderValueOrIndex = startValue >= minValue && startValue<=maxValue ? startValue : minValue;
        }

        /// <summary>
        /// The range is 0 to numberOfSegments inclusive, so a full slider equals the segment count.
        /// A start outside that range becomes 0; for example, 5 segments with a start of 7 gives 0.
        /// </summary>
        internal GUIMenuSlider(float left, float top, string textHeading,
            int numberOfSegments, int startNumberOfSegments, float segmentsPositionOffset)
        {
            InitialiseToDefaultValues(left, top, textHeading, segmentsPositionOffset, GUIMenuSliderType.NumericGraphical);
            this.numericSliderMin = 0;
            this.numericSliderMax = numberOfSegments;
            this.sliderValueOrIndex = startNumberOfSegments >= 0 && startNumberOfSegments <= numberOfSegments ? startNumberOfSegments : numericSliderMin;
        }

        /// <summary>
        /// Resets every handler, colour and range field. The wobble is built with 1.0, 1.2, a step
        /// of 0.01 and ReverseAtEnd looping.
        /// </summary>
        private void InitialiseToDefaultValues(float left, float top, string textHeading, float SelectioTextOffset, GUIMenuSliderType slidertype)
        {
            this.TextHeading = textHeading;
            this.MenuItemAccepted = null;
            this.MenuValueChanged = null;
            this.MenuValueDecremented = null;
            this.MenuValueIncremented = null;
            this.MenuItemCancelled = null;
            this.positionOfText = new Vector2(left, top);
            this.colour = Color.DarkGray;
            this.selectedColour = Color.White;
            this.sliderType = slidertype;
            this.stringSliderItems = null;
            this.numericSliderMin = 0; this.numericSliderMax = 0; this.sliderValueOrIndex = 0;

            widgetWobble = new CycleFloat(1.0f, 1.2f, 0.01f, LoopType.ReverseAtEnd);
            this.SelectionTextOffsetPosition = SelectioTextOffset;

            useDPadForControlOnly = false;
        }

        internal override void SetIsSelected(bool isselected)
        {
            isSelected = isselected;
        }

        /// <summary>
        /// Opens the sprite batch that DrawDifferentSliderTypes closes, so the two calls must stay
        /// paired.
        /// </summary>
        internal override void Draw()
        {
            this.parentGUI.spriteBatch.Begin();
         
            Color col = isSelected ? this.selectedColour : this.colour;
            Vector2 textPos = this.positionOfText;

            // The out parameters give the position and colour for the item's current transition
            // state.
            Color trueColour = col; GetTransitionPositionAndColour(out textPos, out trueColour);

            // Unselected sliders keep only the transition alpha and switch to the shared
            // not-selected colour.
            if (!isSelected)
                trueColour = GUITextColour.NotSelected(trueColour.A);

            DrawDifferentSliderTypes(ref textPos, ref trueColour);
        }

        private void DrawDifferentSliderTypes(ref Vector2 textPos, ref Color col)
        {
            // The heading is always drawn at the item position; the value text and widgets are
            // offset from it by SelectionTextOffsetPosition.
            parentGUI.spriteBatch.DrawString(parentGUI.defaultFont, TextHeading, textPos, col);

            if (this.sliderType == GUIMenuSliderType.String)
            {
                // Relies on sliderValueOrIndex being a valid index into stringSliderItems.
                string currentSelectionDisplayString = this.stringSliderItems[this.sliderValueOrIndex];
				parentGUI.spriteBatch.DrawString(parentGUI.defaultFont, currentSelectionDisplayString, textPos + new Vector2(SelectionTextOffsetPosition, 0), col);
                DrawMoveLeftOrRightWidget(textPos, col);
            }
            else if (this.sliderType == GUIMenuSliderType.Numeric)
            {
                string currentSelectionDisplayString = System.Convert.ToString(sliderValueOrIndex);
                parentGUI.spriteBatch.DrawString(parentGUI.defaultFont, currentSelectionDisplayString, textPos + new Vector2(SelectionTextOffsetPosition, 0), col);
                DrawMoveLeftOrRightWidget(textPos, col);
            }
            else if (this.sliderType == GUIMenuSliderType.NumericGraphical)
            {
                DrawGraphicalSegmentsSliderTypes(textPos, col);
            }

            // Closes the batch opened in Draw.
            parentGUI.spriteBatch.End();
        }

        /// <summary>
        /// Draws numericSliderMax copies of widget 1 at 0.7 scale, 18 pixels apart and half a line
        /// down. Segments before the value are bright and the rest are darkened. Example: max 10
        /// and value 4 lights segments 0 to 3 and darkens 4 to 9.
        /// </summary>
        private void DrawGraphicalSegmentsSliderTypes(Vector2 textPos, Color col)
        {
            float offset = 18;
            float halfLineSpacing = parentGUI.defaultFont.LineSpacing * 0.5f;
            float segmentScale = 0.7f;
            for (int i = 0; i < this.numericSliderMax; i++)
            {
                Color activeColour;
                if (i < sliderValueOrIndex)
                {
                    activeColour = isSelected ? GUITextColour.Selected(col.A) : GUITextColour.NotSelected(col.A);
                }
                else
                {
                    activeColour = isSelected ? GUITextColour.SelectedDarkened(col.A) : GUITextColour.NotSelectedDarkened(col.A);
                }
                widgets.DrawWidget(parentGUI.spriteBatch, 1, 
                    textPos+new Vector2(SelectionTextOffsetPosition+ i * offset, halfLineSpacing), segmentScale, SpriteEffects.None, activeColour);
            }
        }

        /// <summary>
        /// Only selected sliders show arrows. The right arrow sits past the measured width of the
        /// current value text plus 27 pixels. The left arrow sits 27 pixels before the value and is
        /// flipped to point the other way.
        /// </summary>
        private void DrawMoveLeftOrRightWidget(Vector2 textPos, Color col)
        {
            if (isSelected)
            {
                // Advanced here, so the pulse speed follows the draw rate.
                widgetWobble.Update();

                float halfLineSpacing = parentGUI.defaultFont.LineSpacing * 0.5f;
                float widgetOffset = 27;
                // Measures only the current entry, so the right arrow moves as the text length
                // changes.
                float lengthOfString = Hack_CheckStringSizeInPixels(sliderValueOrIndex);
                float arrowScale = 0.75f;

                float rightArrowScale = arrowScale;
                float leftArrowScale = arrowScale;

                // Is the right arrow going to range out of range?
                if (this.sliderType == GUIMenuSliderType.String)
                {
                    // An arrow pulses only while a step in its direction is possible; at an end it
                    // stays at the fixed 0.75 scale. Example: with three items and index 2, only
                    // the left arrow pulses.
                    if (this.sliderValueOrIndex < this.stringSliderItems.Length - 1)
                    {
                        rightArrowScale *= this.widgetWobble.currentValue;
                    }

                    if (this.sliderValueOrIndex > 0)
                    {
                        leftArrowScale *= this.widgetWobble.currentValue;
                    }
                }
                else if (this.sliderType == GUIMenuSliderType.Numeric)
                {
                    // Inclusive bounds, matching the checks in Update.
                    if (this.sliderValueOrIndex < this.numericSliderMax)
                    {
                        rightArrowScale *= this.widgetWobble.currentValue;
                    }

                    if (this.sliderValueOrIndex > this.numericSliderMin)
                    {
                        leftArrowScale *= this.widgetWobble.currentValue;
                    }
                }

                widgets.DrawWidget(parentGUI.spriteBatch, 0, textPos + new Vector2(SelectionTextOffsetPosition + lengthOfString + widgetOffset, halfLineSpacing), rightArrowScale, SpriteEffects.None,col);
                widgets.DrawWidget(parentGUI.spriteBatch, 0, textPos + new Vector2(SelectionTextOffsetPosition - widgetOffset, halfLineSpacing), leftArrowScale, SpriteEffects.FlipHorizontally,col);
            }
        }

        /// <summary>
        /// Handles one joypad state per call. Left and right are exclusive, so at most one step is
        /// taken per update.
        /// </summary>
        internal override void Update(Joypad joypad)
        {
            if (this.useDPadForControlOnly == true)
            {
                UpdateSliderSpecialCase(joypad);
            }
            else
            {
                UpdateSliderNormalCase(joypad);
            }
        }

        /// <summary>
        /// In this mode Numeric and NumericGraphical sliders ignore left and right, but accept and
        /// cancel still fire.
        /// </summary>
        internal void UpdateSliderSpecialCase(Joypad joypad)
        {
            if (this.sliderType == GUIMenuSliderType.String)
            {
                if (joypad.uiInfo.RightPressed_Dpad)
                {
                    if (this.sliderValueOrIndex < this.stringSliderItems.Length - 1)
                    {
                        this.sliderValueOrIndex++;
                        HasMovedRight();
                    }
                }
                else if (joypad.uiInfo.LeftPressed_Dpad)
                {
                    if (this.sliderValueOrIndex > 0)
                    {
                        this.sliderValueOrIndex--;
                        HasMovedLeft();
                    }
                }
            }

            // Accept and cancel are checked independently of movement and of each other, and both
            // pass null event arguments.
            if (joypad.uiInfo.AcceptPressed)
            {
                if (this.MenuItemAccepted != null)
                {
                    this.MenuItemAccepted(this, null);
                }
            }

            if (joypad.uiInfo.CancelPressed)
            {
                if (this.MenuItemCancelled != null)
                    this.MenuItemCancelled(this, null);
            }
        }

        internal void UpdateSliderNormalCase(Joypad joypad)
        {
            if (this.sliderType == GUIMenuSliderType.String)
            {
                if (joypad.uiInfo.RightPressed)
                {
                    if (this.sliderValueOrIndex < this.stringSliderItems.Length - 1)
                    {
                        this.sliderValueOrIndex++;
                        HasMovedRight();
                    }
                }
                else if (joypad.uiInfo.LeftPressed)
                {
                    if (this.sliderValueOrIndex > 0)
                    {
                        this.sliderValueOrIndex--;
                        HasMovedLeft();
                    }
                }
            }
            else if (this.sliderType == GUIMenuSliderType.Numeric || this.sliderType == GUIMenuSliderType.NumericGraphical)
            {
                if (joypad.uiInfo.RightPressed)
                {
                    // Example: with min 1 and max 5, a value of 5 ignores Right and a value of 1
                    // ignores Left.
                    if (this.sliderValueOrIndex < this.numericSliderMax)
                    {
                        this.sliderValueOrIndex++;
                        HasMovedRight();
                    }
                }
                else if (joypad.uiInfo.LeftPressed)
                {
                    if (this.sliderValueOrIndex > this.numericSliderMin)
                    {
                        this.sliderValueOrIndex--;
                        HasMovedLeft();
                    }
                }
            }

            if (joypad.uiInfo.AcceptPressed)
            {
                if (this.MenuItemAccepted != null)
                {
                    this.MenuItemAccepted(this, null);
                }
            }

            if (joypad.uiInfo.CancelPressed)
            {
                if (this.MenuItemCancelled != null)
                    this.MenuItemCancelled(this, null);
            }
        }

        /// <summary>
        /// Each step runs MenuValueChanged, then MenuValueDecremented, then the move sound. The
        /// value has already changed when the handlers run.
        /// </summary>
        private void HasMovedLeft()
        {
            HasChanged();

            if (this.MenuValueDecremented != null)
            {
                this.MenuValueDecremented(this, null);
            }

            AudioManager.PlayMenuMoveLeftRightSound();
        }

        /// <summary>
        /// Same order as HasMovedLeft, using MenuValueIncremented.
        /// </summary>
        private void HasMovedRight()
        {
            HasChanged();

            if (this.MenuValueIncremented != null)
            {
                this.MenuValueIncremented(this, null);
            }

            AudioManager.PlayMenuMoveLeftRightSound();
        }

        private void HasChanged()
        {
            if (this.MenuValueChanged != null)
            {
                this.MenuValueChanged(this, null);
            }
        }

        private float Hack_CheckStringSizeInPixels()
        {
            float lengthOfString=0;

            foreach (string str in this.stringSliderItems)
            {
                Vector2 pixSize=parentGUI.defaultFont.MeasureString(str);
                if (pixSize.X > lengthOfString)
                    lengthOfString = pixSize.X;
            }

            return lengthOfString;
        }

        /// <summary>
        /// String sliders measure the entry at i, or return 0 if i is outside the list. Numeric
        /// sliders ignore i and measure the current value's text. NumericGraphical returns 0.
        /// </summary>
        private float Hack_CheckStringSizeInPixels(int i)
        {
            float lengthOfString=0;

            switch (this.sliderType)
            {
                case GUIMenuSliderType.String:
                    if (i >= 0 && i < this.stringSliderItems.Length)
                        lengthOfString = parentGUI.defaultFont.MeasureString(this.stringSliderItems[i]).X;
                    break;
                case GUIMenuSliderType.Numeric:
                    lengthOfString = parentGUI.defaultFont.MeasureString(System.Convert.ToString(sliderValueOrIndex)).X;
                    break;
                case GUIMenuSliderType.NumericGraphical:
                    
                    break;
            }

            return lengthOfString;
        }

        /// <summary>
        /// Replaces the maximum and clamps the new value into min..max. The max is applied first,
        /// so when max is below min the value ends at min. Example: min 0, max 8 and positionAt 12
        /// gives 8.
        /// </summary>
        public void Hack_SetSliderRangeAndCurrentValue(int max, int positionAt)
        {
            this.numericSliderMax = max;
            this.sliderValueOrIndex = positionAt;

            if (this.sliderValueOrIndex > this.numericSliderMax)
                this.sliderValueOrIndex = this.numericSliderMax;

            if (this.sliderValueOrIndex < this.numericSliderMin)
                this.sliderValueOrIndex = this.numericSliderMin;
        }

        /// <summary>
        /// Stores the value unchecked, so the caller must keep it within the range or list length
        /// that Draw and Update assume.
        /// </summary>
        public void Hack_SetSliderCurrentValue(int positionAt)
        {
            this.sliderValueOrIndex = positionAt;
        }

        /// <summary>
        /// For String sliders this returns the selected index, not a number.
        /// </summary>
        public int GetNumericSliderValue()
        {
            return this.sliderValueOrIndex;
        }

        /// <summary>
        /// Returns value divided by max, so 4 of 10 segments gives 0.4. When value equals max it
        /// returns exactly 1.0, which also covers a max of 0, where the float division would give
        /// NaN.
        /// </summary>
        public float GetNumericGraphicalSliderValue()
        {
            float val = (float)this.sliderValueOrIndex / this.numericSliderMax;
            if (this.sliderValueOrIndex == this.numericSliderMax)
                val = 1.0f;
            return val;
        }
    }
}
