/*
 * Supplies the menu text colours with a caller-chosen alpha: a not-selected and a selected colour,
 * each also in a darkened form. Each colour has three overloads: a byte alpha, a float alpha
 * clamped to 0–1 and scaled to a byte, and no alpha, meaning fully opaque.
 */
using QualeTor;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GameScreensAndMenus
{
    public static class GUITextColour
    {
		public static Color NotSelected(byte alpha)
		{
			return new Color(90,181,219,alpha);
		}

		public static Color NotSelected(float alpha)
		{
			// The float alpha is clamped and then truncated; 0.5 gives 127 and 1.5 gives 255.
			byte byteAlpha = (byte)(MathHelper.Clamp(alpha,0,1) * 255.0f);
			return NotSelected(byteAlpha);
		}

		public static Color NotSelected()
		{
			return NotSelected((byte)255);
		}

		public static Color NotSelectedDarkened(byte alpha)
		{
            // Each channel is multiplied by 0.45 and truncated, giving 40, 81 and 98; the alpha
            // stays as passed.
            float amountToDarken = 0.45f;

			return new Color((byte)(90.0f * amountToDarken), (byte)(181.0f * amountToDarken), (byte)(219.0f * amountToDarken), alpha);
		}

		public static Color NotSelectedDarkened(float alpha)
		{
			byte byteAlpha = (byte)(MathHelper.Clamp(alpha, 0, 1) * 255.0f);
			return NotSelectedDarkened(byteAlpha);
		}

		public static Color NotSelectedDarkened()
		{
			return NotSelectedDarkened((byte)255);
		}

		public static Color Selected(byte alpha)
		{
			return new Color(255, 151, 59, alpha);
		}

		public static Color Selected(float alpha)
		{
			byte byteAlpha = (byte)(MathHelper.Clamp(alpha, 0, 1) * 255.0f);
			return Selected(byteAlpha);
		}

		public static Color Selected()
		{
			return Selected((byte)255);
		}

		public static Color SelectedDarkened(byte alpha)
		{
            // The same 0.45 scaling gives 114, 67 and 26.
            float amountToDarken = 0.45f;

            return new Color((byte)(255.0f * amountToDarken), (byte)(151.0f * amountToDarken), (byte)(59.0f * amountToDarken), alpha);
        }

		public static Color SelectedDarkened(float alpha)
		{
			byte byteAlpha = (byte)(MathHelper.Clamp(alpha, 0, 1) * 255.0f);
			return SelectedDarkened(byteAlpha);
		}

		public static Color SelectedDarkened()
		{
			return SelectedDarkened((byte)255);
		}
    }
}
