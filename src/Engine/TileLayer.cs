/*
 * Holds one layer of a tile map: a grid of texture indices inherited from MapLayer, the textures
 * those indices point into, a name and a clamped alpha. Save writes a layer as bracketed text
 * sections, and ProcessFile reads them back. FromFile either returns the texture names to the
 * caller or, in its ContentManager overload, loads the textures straight into the layer. Drawing
 * walks the grid and renders each non-empty cell as a tile-sized quad tinted by the layer alpha,
 * over the whole layer or over a clamped sub-range.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.Engine
{
    public class TileLayer : MapLayer
    {
        /// <summary>
        /// A texture's position in this list is the value stored in map cells, so textures must be
        /// added in the same order as the names in the Textures section.
        /// </summary>
        List<Texture2D> textures = new List<Texture2D>();
        
        public string name;
        private float alpha = 1.0f;

        //
        // CONSTUCTORS
        //
        public TileLayer() { }
        public TileLayer(int width, int height)
            : base(width, height) { }

        public TileLayer(int[,] existingMap)
            : base(existingMap)
        {
            // The layer keeps its own copy of the grid, so later edits to existingMap do not reach
            // it.
            map = (int[,])existingMap.Clone();
        }


        public float Alpha
        {
            get { return alpha; }
            // Out-of-range values are clamped rather than rejected: 1.5 becomes 1.0 and -0.2
            // becomes 0.0.
            set { alpha = MathHelper.Clamp(value, 0.0f, 1.0f); }
        }

        public int WidthInPixels
        {
            // For example, 10 tiles wide with a TileEngine.TileWidth of 64 gives 640.
            get { return Width * TileEngine.TileWidth; }
        }

        
        public int HeightInPixels
        {
            get { return Height * TileEngine.TileHeight; }
        }


        /// <summary>
        /// Returns the texture's list index, which is the value map cells use for it, or -1 when
        /// the layer does not hold it.
        /// </summary>
        public int IsUsingTexture(Texture2D texture)
        {
            if (textures.Contains(texture))
                return textures.IndexOf(texture);
            else
                return -1;
        }

        public void Save(StreamWriter writer, string[] textureNames)
        {
            // Writes the Textures section, then Properties, then the map via SaveMap, closed by
            // [TileLayerEnd]; ProcessFile checks every line for each marker, so it accepts these
            // sections in any order.
            writer.WriteLine("[TileLayer]");
            writer.WriteLine();

            writer.WriteLine("[Textures]");
            foreach (string item in textureNames)
                writer.WriteLine(item);
            writer.WriteLine("[TexturesEnd]");
            writer.WriteLine();

            writer.WriteLine("[Properties]");
            writer.WriteLine("Alpha = " + Alpha.ToString());
            writer.WriteLine("Name = " + name);
            writer.WriteLine("[PropertiesEnd]");
            writer.WriteLine();

            SaveMap(writer);

            writer.WriteLine("[TileLayerEnd]");
            writer.WriteLine();
        }

        /// <summary>
        /// Returns the parsed layer with no textures loaded and hands the names back so the caller
        /// can resolve them.
        /// </summary>
        public static TileLayer FromFile(StreamReader reader, out string[] textureNameArray)
        {
            TileLayer result;
            List<string> textureNames = new List<string>();

            result = ProcessFile(reader, textureNames);
            textureNameArray = textureNames.ToArray();
            return result;
        }

        /// <summary>
        /// Parses the layer and then loads each named texture through the content manager in file
        /// order, which keeps list indices matching the map.
        /// </summary>
        public static TileLayer FromFile(ContentManager content, StreamReader reader)
        {
            TileLayer result;
            List<string> textureNames = new List<string>();

            result = ProcessFile(reader, textureNames);
            result.LoadTileTextures(content, textureNames.ToArray());
            return result;
        }

        static TileLayer ProcessFile(StreamReader reader, List<string> textureNames)
        {
            TileLayer result = new TileLayer();
            List<string> properties = new List<string>();
            List<string> tempTextureNames = new List<string>();
            bool bDone = false;

            while (!bDone)
            {
                // Reaching the end of the stream without [TileLayerEnd] still ends parsing and
                // returns what was read.
                if (reader.EndOfStream)
                {
                    bDone = true;
                    continue;
                }

                string line = reader.ReadLine().Trim();
                // Lines are trimmed, and blank lines or lines starting with '#' are skipped;
                // markers are found with Contains, so text around a marker still matches.
                if (string.Compare(line, 0, "#", 0, 1) != 0 && !string.IsNullOrEmpty(line))
                {
                    if (line.Contains("[Textures]"))
                        tempTextureNames = LoadStringList(reader, "[TexturesEnd]");

                    else if (line.Contains("[Map]"))
                        result.LoadMap(reader);

                    else if (line.Contains("[Properties]"))
                        properties = LoadStringList(reader, "[PropertiesEnd]");

                    else if (line.Contains("[TileLayerEnd]"))
                        bDone = true;
                }
            }

            // Texture names and properties are applied only after the loop, so their sections may
            // come before or after the map.
            foreach (string item in tempTextureNames)
                textureNames.Add(item);

            result.LoadProperties(properties);
            return result;
        }

        void LoadProperties(List<string> properties)
        {
            if (properties == null) return;

            foreach (string item in properties)
            {
                // Splits on the first '=' only, so a value may hold '=' itself. Keys other than
                // Alpha and Name are ignored.
                string[] keyAndValue = item.Split(new char[] { '=' }, 2);
                string key = keyAndValue[0].Trim();
                string value = keyAndValue[1].Trim();

                switch (key)
                {
                    case "Alpha":
                        Alpha = float.Parse(value);
                        break;

                    case "Name":
                        name = value;
                        break;
                }
            }
        }

        public void LoadTileTextures(ContentManager content, params string[] textureNames)
        {
            foreach (string assetName in textureNames)
            {
                Texture2D texture;

                texture = content.Load<Texture2D>(assetName);
                textures.Add(texture);
            }
        }

        public void AddTexture(Texture2D texture)
        {
            textures.Add(texture);
        }

        public void RemoveTexture(Texture2D texture)
        {
            // The index is looked up before removal, because removing the texture shifts later
            // ones down one place and the old index would be lost.
            RemoveIndex(textures.IndexOf(texture));
            textures.Remove(texture);
        }

        public void Draw(SpriteBatch batch, Camera2D camera)
        {
            // Sorting by texture batches tiles that share a texture, and the camera matrix takes
            // tile-pixel positions to the screen.
            batch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Texture, SaveStateMode.None, camera.TransformMatrix);

            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    // The grid is indexed row first, so cell (x, y) is map[y, x].
                    int texNum = map[y, x];

                    // -1 marks an empty cell that draws nothing.
                    if (texNum == -1)
                        continue;

                    Texture2D texture = textures[texNum];
                    // A white tint carrying the layer alpha leaves tile colours unchanged and only
                    // fades the tile.
                    batch.Draw(texture, new Rectangle(x * TileEngine.TileWidth, y * TileEngine.TileHeight, TileEngine.TileWidth, TileEngine.TileHeight), new Color(new Vector4(1.0f, 1.0f, 1.0f, Alpha)));
                }
            }
            batch.End();
        }

        public void Draw(SpriteBatch batch, Camera2D camera, Point min, Point max)
        {
            batch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Texture, SaveStateMode.None, camera.TransformMatrix);

            // min is inclusive and max exclusive, and both are clamped to the grid; on a 40-wide
            // layer, a min.X of -2 and a max.X of 50 draw columns 0 to 39.
            min.X = Math.Max(min.X, 0);
            min.Y = Math.Max(min.Y, 0);
            max.X = Math.Min(max.X, Width);
            max.Y = Math.Min(max.Y, Height);

            for (int x = min.X; x < max.X; x++)
            {
                for (int y = min.Y; y < max.Y; y++)
                {
                    int texNum = map[y, x];

                    if (texNum == -1)
                        continue;

                    Texture2D texture = textures[texNum];
                    batch.Draw(texture, new Rectangle(x * TileEngine.TileWidth, y * TileEngine.TileHeight, TileEngine.TileWidth, TileEngine.TileHeight), new Color(new Vector4(1.0f, 1.0f, 1.0f, Alpha)));
                }
            }
            batch.End();
        }
    }
}
