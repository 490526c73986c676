/*
 * Declares a public static class with no members.
 */
using QualeTor;

using System.IO.IsolatedStorage;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace GameScreensAndMenus
{
    public static class OrganonSaves
    {



    }



}
