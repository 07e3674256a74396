/*
 * A value type naming a player color and holding its display, skin and flashlight colors. Three
 * overloads fill it in; the one-color overload uses that color for display and skin and derives a
 * brightened flashlight color from it.
 */
using System;
using ObmeDor.Engine;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.CMA
{
    public struct PlayerSkinColor
    {
        public string name;
        public Color displayColor;
        public Color skinColor;
        public Color flashLightColor;

        public void SetColor(string name, Color color)
        {
            this.name = name;
            this.displayColor = color;
            this.skinColor = color;
            this.flashLightColor = color;

            // Adding 255 minus the largest channel to every channel lifts the brightest channel to
            // exactly 255 without overflow, since no channel exceeds the max; for example,
            // (100,50,200) gets diff 55 and becomes (155,105,255).
            byte max = GetMax(color);
            byte diff = (byte)(255 - max);
            this.flashLightColor.R += diff;
            this.flashLightColor.G += diff;
            this.flashLightColor.B += diff;
        }

        public void SetColor(string name, Color skinColor, Color lightColor)
        {
            this.name = name;
            this.skinColor = skinColor;
            // The display color is a copy of the skin color here.
            this.displayColor = this.skinColor;
            this.flashLightColor = lightColor;
        }

        public void SetColor(string name, Color displayColor, Color skinColor, Color lightColor)
        {
            this.name = name;
            this.skinColor = skinColor;
            this.displayColor = displayColor;
            this.flashLightColor = lightColor;
        }

        private byte GetMax(Color color)
        {
            return Math.Max(Math.Max(color.R, color.G), color.B);
        }
    }
}
