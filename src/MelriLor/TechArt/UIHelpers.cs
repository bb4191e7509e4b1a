/*
 * Makes small solid-colour textures for UI drawing, and each of the three named helpers returns a
 * one-by-one texture of a fixed colour.
 */
using UnityEngine;

namespace MelriLor.TechArt
{
    public class UIHelpers
    {
        public UIHelpers()
        {
        }

        /// <summary>
        /// Fills width times height pixels with one colour and uploads them with Apply. For
        /// example, width 2 and height 3 give a six-entry array. Repeat wrapping lets a one-pixel
        /// texture tile across any area.
        /// </summary>
        public static Texture2D CreateColourTexture(Color colour, int width = 1, int height = 1)
        {
            Color[] pix = new Color[width * height];
            for (int i = 0; i < width * height; i++)
            {
                pix[i] = colour;
            }

            Texture2D result = new Texture2D(width, height);
            result.SetPixels(pix);
            result.Apply();
            result.wrapMode = TextureWrapMode.Repeat;

            return result;
        }

        public static Texture2D CreateGreyTexture()
        {
            return CreateColourTexture(new Color(0.25f, 0.25f, 0.25f, 1.0f));
        }

        public static Texture2D CreateBlueTexture()
        {
            return CreateColourTexture(new Color(0.25f, 0.3f, 0.7f, 1.0f));
        }

        public static Texture2D CreateLightTexture()
        {
            return CreateColourTexture(new Color(0.95f, 0.95f, 0.95f, 1.0f));
        }
    }
}
