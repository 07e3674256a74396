// Stand-in for XNA Game Studio 3.1: SpriteBatch and SpriteFont. Sprites are not drawn; the strings
// a frame draws are collected, and after the frame the screen prints them to standard output,
// so a terminal shows what the screen shows.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture }
    public enum SaveStateMode { None, SaveState }
    public enum SpriteEffects { None }

    /// <summary>
    /// Fixed-width metrics: every character is half as wide as a line is high.
    /// </summary>
    public class SpriteFont
    {
        internal SpriteFont()
        {
            LineSpacing = 20;
        }

        public int LineSpacing { get; set; }

        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.Length);
            }
            return new Vector2(longest * LineSpacing / 2f, lines.Length * LineSpacing);
        }
    }

    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }

        public void Begin()
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            Screen.Add(text);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Screen.Add(text);
        }

        public void End()
        {
        }
    }

    /// <summary>
    /// The text of the screen. After each frame, when the frame's strings differ from the block
    /// printed last, they are printed one per line under "== frame N ==", at most every 0.25 s of
    /// game time; the latest frame wins.
    /// </summary>
    internal static class Screen
    {
        private static readonly TimeSpan interval = TimeSpan.FromSeconds(0.25);
        private static readonly object sync = new object();
        private static List<string> strings = new List<string>();
        private static string lastBlock = "";
        private static TimeSpan lastTime = TimeSpan.MinValue;
        private static int frame;

        internal static void Add(string text)
        {
            lock (sync)
            {
                strings.Add(text);
            }
        }

        internal static void EndFrame(TimeSpan totalGameTime)
        {
            List<string> drawn;
            lock (sync)
            {
                drawn = strings;
                strings = new List<string>();
            }
            frame++;
            string block = string.Join("\n", drawn);
            if (block != lastBlock && (lastTime == TimeSpan.MinValue || totalGameTime - lastTime >= interval))
            {
                Console.Out.WriteLine("== frame " + frame + " ==");
                foreach (string text in drawn)
                {
                    Console.Out.WriteLine(text);
                }
                Console.Out.Flush();
                lastBlock = block;
                lastTime = totalGameTime;
            }
        }
    }
}
