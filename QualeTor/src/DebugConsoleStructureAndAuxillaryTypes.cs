/*
 * Declares the console's command callback type, the five console modes that Space cycles through,
 * and a serializable, byte-sized tag for a variable's value type.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace QualeTor
{
    public delegate void DebugConsoleCommandDelegate();

    internal enum DebugConsoleMode
    {
        Inactive,
        Variables,
        Commands,
        Timing,
        Output
    }

    [Serializable()]
    public enum DebugConsoleVariableType : byte
    {
        Int,
        Float,
        Bool
    }
}
