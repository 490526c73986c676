using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace QualeTor
{
    /// <summary>
    /// One tweakable debug-console entry; Int, Float and Bool share the struct, with Bool stored in
    /// the int fields as 0 or 1.
    /// </summary>
    [Serializable]
    public struct DebugConsoleVariable
    {
        public string Name;
        public DebugConsoleVariableType Type;

        public int IntVariableValue;
        public int IntVariableInitialValue;
        public int IntIncrementDecrementAmount;

        public int IntUserInputValue;

        public float FloatVariableValue;
        public float FloatVariableInitialValue;
        public float FloatIncrementDecrementAmount;

        public float FloatUserInputValue;


        /// <summary>
        /// Construct an IntVariable Entry for the Debugging Console
        /// </summary>
        /// <param name="DefaultValue">The default value of the variable</param>
        /// <param name="IncrementDecrementAmount">The amount that it incremented / 
        /// decremented by (using left / right)</param>
        public DebugConsoleVariable(int DefaultValue, int IncrementDecrementAmount)
        {
            // Assigning this first clears every field, including Name, so all fields are set
            // before the others are written, as a struct constructor requires.
            this = new DebugConsoleVariable();
            Type = DebugConsoleVariableType.Int;
            // The current value starts at zero, not at DefaultValue; call RevertToOriginalValue or
            // SetValue to apply the default.
            IntVariableValue = 0;
            IntVariableInitialValue = DefaultValue;
            IntIncrementDecrementAmount = IncrementDecrementAmount;
            IntUserInputValue = 0;
        }
        /// <summary>
        /// Construct an FloatVariable Entry for the Debugging Console
        /// </summary>
        /// <param name="DefaultValue">The default value of the variable</param>
        /// <param name="IncrementDecrementAmount">The amount that it incremented / 
        /// decremented by (using left / right)</param>
        public DebugConsoleVariable(float DefaultValue, float IncrementDecrementAmount)
        {
            this = new DebugConsoleVariable();
            Type = DebugConsoleVariableType.Float;
            FloatVariableValue = 0.0f;
            FloatVariableInitialValue = DefaultValue;
            FloatIncrementDecrementAmount = IncrementDecrementAmount;
            FloatUserInputValue = 0.0f;
        }

        /// <summary> Sets All the Values for an Int Variable Debug Console Entry
        /// </summary>
        /// <param name="name">The name of the debug console entry as would be displayed</param>
        /// <param name="Value">The current value</param>
        /// <param name="DefaultValue">The default value of the variable</param>
        /// <param name="IncrementDecrementAmount">The amount that it incremented / decremented by (using left / right)</param>
        public void SetValues(string name, int Value, int DefaultValue, int IncrementDecrementAmount)
        {
            Name = name;
            Type = DebugConsoleVariableType.Int;
            IntVariableValue = Value;
            IntVariableInitialValue = DefaultValue;
            IntIncrementDecrementAmount = IncrementDecrementAmount;
            IntUserInputValue = 0;
        }

        /// <summary> Sets All the Values for a Float Variable Debug Console Entry
        /// </summary>
        /// <param name="name">The name of the debug console entry as would be displayed</param>
        /// <param name="Value">The current value</param>
        /// <param name="DefaultValue">The default value of the variable</param>
        /// <param name="IncrementDecrementAmount">The amount that it incremented / decremented by (using left / right)</param>
        public void SetValues(string name, float Value, float DefaultValue, float IncrementDecrementAmount)
        {
            Name = name;
            Type = DebugConsoleVariableType.Float;
            FloatVariableValue = Value;
            FloatVariableInitialValue = DefaultValue;
            FloatIncrementDecrementAmount = IncrementDecrementAmount;
            FloatUserInputValue = 0.0f;
        }
        /// <summary> Sets All the Values for a Bool Variable Debug Console Entry
        /// </summary>
        /// <param name="name">The name of the debug console entry as would be displayed</param>
        /// <param name="Value">The current value</param>
        /// <param name="DefaultValue">The default value of the variable</param>
        public void SetValues(string name, bool Value, bool DefaultValue)
        {
            Name = name;
            Type = DebugConsoleVariableType.Bool;
            // Bool reuses the int fields; Increment, Decrement and RevertToOriginalValue treat any
            // non-zero as true and write back only 0 or 1.
            IntVariableValue = Value ? 1 : 0;
            IntVariableInitialValue = DefaultValue ? 1 : 0;
            IntIncrementDecrementAmount = 0;
            IntUserInputValue = 0;
        }

        /// <summary> Sets the Value for an Int Debug Console Variable
        /// </summary>
        /// <param name="Value">The new value</param>
        public void SetValue(int Value)
        {
            IntVariableValue = Value;
        }
        /// <summary> Sets the Value for a Float Debug Console Variable
        /// </summary>
        /// <param name="Value">The new value</param>
        public void SetValue(float Value)
        {
            FloatVariableValue = Value;
        }
        /// <summary> Increments the corresponding value by the set amount 
        /// </summary>
        public void Increment()
        {
            // Bool toggles rather than adds, so Increment and Decrement do the same thing on it.
            switch (Type)
            {
                case DebugConsoleVariableType.Int:
                    // Int addition is unchecked by default, so a large step wraps around at int
                    // limits.
                    IntVariableValue += IntIncrementDecrementAmount;
                    break;
                case DebugConsoleVariableType.Float:
                    FloatVariableValue += FloatIncrementDecrementAmount;
                    break;
                case DebugConsoleVariableType.Bool:
                    if (IntVariableValue == 0) IntVariableValue = 1; else IntVariableValue = 0;
                    break;
                default:
                    break;
            }
        }
        /// <summary> Decrements the corresponding value by the set amount 
        /// </summary>
        public void Decrement()
        {
            switch (Type)
            {
                case DebugConsoleVariableType.Int:
                    IntVariableValue -= IntIncrementDecrementAmount;
                    break;
                case DebugConsoleVariableType.Float:
                    FloatVariableValue -= FloatIncrementDecrementAmount;
                    break;
                case DebugConsoleVariableType.Bool:
                    if (IntVariableValue == 0) IntVariableValue = 1; else IntVariableValue = 0;
                    break;
                default:
                    break;
            }
        }

        public void RevertToOriginalValue()
        {
            switch (Type)
            {
                case DebugConsoleVariableType.Int:
                    IntVariableValue = IntVariableInitialValue;
                    break;
                case DebugConsoleVariableType.Float:
                    FloatVariableValue = FloatVariableInitialValue;
                    break;
                case DebugConsoleVariableType.Bool:
                    IntVariableValue = IntVariableInitialValue;
                    break;
                default:
                    break;
            }
        }


        /// <summary> Gets the value as a string
        /// </summary>
        public string GetString()
        {
            // Bool falls through to an empty string, so bool entries show no value here.
            switch (Type)
            {
                case DebugConsoleVariableType.Int:
                    return IntVariableValue.ToString();
                case DebugConsoleVariableType.Float:
                    return FloatVariableValue.ToString();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Updates this record
        /// </summary>
        internal void Update()
        {

        }
    }
}
