/*
 * Stores the console's tweakable values and edits the selected one from key presses. Game code
 * calls UseDebugVariable each time it needs a value. The first call for a name registers it with
 * the initial value as both current and original value, and every later call returns the stored
 * value, which console edits may have changed. Bools are held as an int, 0 or 1. Typed numbers
 * build up in the base class's edit buffer and reach the variable only on Enter.
 */
using System;
using System.Globalization;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace QualeTor
{
    /// <summary>
    /// Console page of tweakable variables. A variable is registered the first time it is used and
    /// keeps its value from then on. Up/Down (or Q/A) select; Left/Right step by the variable's
    /// amount; the digit, '.' and '-' keys type a new value, Back rubs out, Delete drops it and
    /// Enter takes it; R reverts to the initial value.
    /// </summary>
    class DebugConsoleVariablesContainer : DebugConsoleModeContainer<DebugConsoleVariable>
    {
        /// <summary>
        /// Later calls ignore initialValue and incrDecrAmount. For example, a first call with 2.5
        /// and step 0.5, then one Right press, makes every later call return 3, whatever initial
        /// value it passes.
        /// </summary>
        internal float UseDebugVariable(string name, float initialValue, float incrDecrAmount)
        {
            if (!DoesContainItem(name))
            {
                DebugConsoleVariable variable = new DebugConsoleVariable();
                variable.SetValues(name, initialValue, initialValue, incrDecrAmount);
                AddItem(name, variable);
            }
            return GetItem(name).FloatVariableValue;
        }

        internal int UseDebugVariable(string name, int initialValue, int incrDecrAmount)
        {
            if (!DoesContainItem(name))
            {
                DebugConsoleVariable variable = new DebugConsoleVariable();
                variable.SetValues(name, initialValue, initialValue, incrDecrAmount);
                AddItem(name, variable);
            }
            return GetItem(name).IntVariableValue;
        }

        internal bool UseDebugVariable(string name, bool initialValue)
        {
            if (!DoesContainItem(name))
            {
                DebugConsoleVariable variable = new DebugConsoleVariable();
                variable.SetValues(name, initialValue, initialValue);
                AddItem(name, variable);
            }
            // Bools are read from the int field, so any non-zero stored value counts as true.
            return GetItem(name).IntVariableValue != 0;
        }

        internal float UseDebugFloatVariable(string name)
        {
            return UseDebugVariable(name, 0.0f, 0.1f);
        }

        internal int UseDebugIntVariable(string name)
        {
            return UseDebugVariable(name, 0, 1);
        }

        internal bool UseDebugBoolVariable(string name)
        {
            return UseDebugVariable(name, false);
        }

        internal DebugConsoleVariable[] GetVariables()
        {
            return ItemList.ToArray();
        }

        /// <summary>
        /// Loaded variables replace those of the same name, or are registered with their loaded
        /// values, which their first use then returns.
        /// </summary>
        internal void SetVariables(DebugConsoleVariable[] variables)
        {
            // A null array throws here, as foreach over null does.
            foreach (DebugConsoleVariable variable in variables)
            {
                AddItem(variable.Name, variable);
            }
        }

        internal override void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont)
        {
            DrawList(spriteBatch, spriteFont, "Variables", delegate(int i)
            {
                DebugConsoleVariable variable = ItemList[i];
                // The selected row shows the typed text and an underscore cursor in place of its
                // stored value until the edit ends.
                if (editingNumericField && i == itemIndexing)
                    return variable.Name + " = " + editNumericFieldString + "_";
                // Bools print as True or False from the int rather than through GetString.
                if (variable.Type == DebugConsoleVariableType.Bool)
                    return variable.Name + " = " + (variable.IntVariableValue != 0);
                return variable.Name + " = " + variable.GetString();
            });
        }

        internal override void HandleUserInput(Keys keyPressed)
        {
            // With no items every key is ignored, which also keeps ItemList[itemIndexing] in
            // range.
            if (ItemList.Count == 0)
                return;

            // Cases that break change this local and reach the write-back after the switch, while
            // cases that return leave the list as it is.
            DebugConsoleVariable variable = ItemList[itemIndexing];
            switch (keyPressed)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Q:
                case Keys.A:
                    // Moving off the row drops any half-typed number, so it can't be applied to
                    // another variable.
                    StopEditing();
                    UserInputUpOrDownPressed(keyPressed);
                    return;
                case Keys.Left:
                    variable.Decrement();
                    break;
                case Keys.Right:
                    variable.Increment();
                    break;
                case Keys.R:
                    StopEditing();
                    variable.RevertToOriginalValue();
                    break;
                case Keys.Back:
                    // Typing keeps the cursor equal to the text length, so this cuts the last
                    // character; for example, "1.5" becomes "1.". Rubbing out everything leaves
                    // edit mode on, and Enter on the empty text then fails to parse and changes
                    // nothing.
                    if (editNumericFieldString.Length > 0)
                        editNumericFieldString.Length = --numericFieldCursorPos;
                    return;
                case Keys.Delete:
                    StopEditing();
                    return;
                case Keys.Enter:
                    if (!editingNumericField)
                        return;
                    TakeEditedValue(ref variable);
                    StopEditing();
                    break;
                default:
                    // The first accepted digit, '.' or '-' turns edit mode on. Once the text
                    // reaches maxNumericFieldSize characters, further ones are dropped, and keys
                    // that type nothing are ignored.
                    char typed = TypedCharacter(keyPressed);
                    if (typed != '\0' && editNumericFieldString.Length < maxNumericFieldSize)
                    {
                        editingNumericField = true;
                        editNumericFieldString.Append(typed);
                        numericFieldCursorPos = editNumericFieldString.Length;
                    }
                    return;
            }
            ItemList[itemIndexing] = variable;
        }

        /// <summary>
        /// Coming back to the page never shows or applies text typed before focus moved away.
        /// </summary>
        internal override void HasJustAcquiredFocus()
        {
            StopEditing();
        }

        private void StopEditing()
        {
            editingNumericField = false;
            editNumericFieldString.Length = 0;
            numericFieldCursorPos = 0;
        }

        /// <summary>
        /// Text is parsed with the invariant culture, so '.' is the decimal point whatever the
        /// locale. Text that fails to parse, such as "-" or "1.2.3", leaves the variable unchanged.
        /// Ints and bools need a whole number, so "2.5" is rejected for them.
        /// </summary>
        private void TakeEditedValue(ref DebugConsoleVariable variable)
        {
            string text = editNumericFieldString.ToString();
            float floatValue;
            int intValue;
            if (variable.Type == DebugConsoleVariableType.Float)
            {
                if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
                    variable.SetValue(floatValue);
            }
            else if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
            {
                // A bool takes any number but 0 as true.
                variable.SetValue(variable.Type == DebugConsoleVariableType.Bool ? (intValue != 0 ? 1 : 0) : intValue);
            }
        }

        private static char TypedCharacter(Keys key)
        {
            // Keys.D0 to Keys.D9 are consecutive, so D7 - D0 = 7 gives '7'. Number-pad keys aren't
            // mapped and give '\0', meaning no character.
            if (key >= Keys.D0 && key <= Keys.D9)
                return (char)('0' + (key - Keys.D0));
            if (key == Keys.OemPeriod)
                return '.';
            if (key == Keys.OemMinus)
                return '-';
            return '\0';
        }
    }
}
