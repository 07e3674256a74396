/*
 * Holds one room of a tile map: its size in tiles, tile and object layers, a collision layer,
 * player start cells and spawn rectangles. FromStream builds a room from a sectioned text file and
 * applies the collected properties only after the whole stream is read. It then lets marked
 * collision cells override player starts. Save writes the size, player starts and collision layer
 * in the same sectioned form. Draw renders only the cells the camera can see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.Engine
{
    public class RoomMap
    {
        public static Random random = new Random();

        public bool bScrollable = false;
        public List<Rectangle> spawnRects = new List<Rectangle>();
        public Point size;
        /// <summary>
        /// One start cell per player, in tile coordinates; unset entries stay at (0,0).
        /// </summary>
        public Point[] playerStart = new Point[Gameplay.MaxPlayers];
        public CollisionLayer collisionLayer;
        public List<TileLayer> tileLayers = new List<TileLayer>();
        public List<ObjectLayer> objectLayers = new List<ObjectLayer>();

        public RoomMap()
        {
        }

        /// <summary>
        /// Records the size and reserves capacity for numLayers tile layers but adds none;
        /// AddTileLayer creates them at this size.
        /// </summary>
        public RoomMap(int width, int height, int numLayers)
        {
            size.X = width;
            size.Y = height;

            tileLayers.Clear();
            tileLayers.Capacity = numLayers;

            objectLayers.Clear();
        }

        /// <summary>
        /// Sums width times height over all spawn rectangles; for example, 4x3 and 2x5 give 22.
        /// Overlapping rectangles are counted twice.
        /// </summary>
        public int GetSpawnArea()
        {
            int area = 0;
            int numRects = spawnRects.Count;
            for (int i = 0; i < numRects; i++)
            {
                Rectangle rect = spawnRects[i];
                area += rect.Width * rect.Height;
            }

            return area;
        }

        private void SetSize(int x, int y)
        {
            size = new Point(x, y);
        }

        public void AddTileLayer(string layerName)
        {
            TileLayer layer = new TileLayer(size.X, size.Y);
            layer.name = layerName;
            tileLayers.Add(layer);
        }

        public int GetWidth()
        {
            return size.X;
        }

        public int GetHeight()
        {
            return size.Y;
        }

        /// <summary>
        /// Tiles times tile pixel size; for example, a 20-tile-wide room is 20 * 64 = 1280 pixels.
        /// </summary>
        public int GetWidthInPixels()
        {
            return GetWidth() * TileEngine.TileWidth;
        }

        public int GetHeightInPixels()
        {
            return GetHeight() * TileEngine.TileHeight;
        }

        /// <summary>
        /// Linear search that returns the first layer whose name matches exactly, or null when none
        /// does.
        /// </summary>
        public ObjectLayer GetObjectLayerByName(string name)
        {
            int numObjectLayers = objectLayers.Count;
            ObjectLayer objLayer = null;
            for (int i = 0; i < numObjectLayers; i++)
            {
                objLayer = objectLayers[i];
                if (objLayer.name == name)
                {
                    return objLayer;
                }
            }

            return null;
        }

        /// <summary>
        /// Writes a Properties section holding the size as WxH and one PlayerStart line per player
        /// slot, then lets the collision layer write its own section; collisionLayer must be set
        /// first.
        /// </summary>
        public void Save(string filename, string[] textureNames)
        {
            using (StreamWriter writer = new StreamWriter(filename))
            {
                writer.WriteLine("[Properties]");

                writer.WriteLine("Size = " + size.X + "x" + size.Y);
                for (int i = 0; i < playerStart.Length; ++i)
                {
                    writer.WriteLine("PlayerStart = " + playerStart[i].X + "," + playerStart[i].Y);
                }

                writer.WriteLine("[PropertiesEnd]");
                collisionLayer.Save(writer);
            }
        }

        public static RoomMap FromStream(ContentManager content, Stream stream)
        {
            RoomMap room = new RoomMap();
            using (StreamReader reader = new StreamReader(stream))
            {
                room.ReadStream(content, reader);
            }

            return room;
        }

        /// <summary>
        /// Each line is trimmed, and blank lines and lines starting with '#' are skipped. Each
        /// section marker hands the same reader to that section's loader, which reads the section's
        /// lines.
        /// </summary>
        private void ReadStream(ContentManager content, StreamReader reader)
        {
            List<string> properties = new List<string>();
            while (!(reader.EndOfStream))
            {
                string line = reader.ReadLine().Trim();

                // skip empty lines and comments
                if (string.IsNullOrEmpty(line) || (string.Compare(line, 0, "#", 0, 1) == 0))
                    continue;
                if (line.Contains("[Properties]"))
                {
                    properties = MapLayer.LoadStringList(reader, "[PropertiesEnd]");
                }
                else if (line.Contains("[TileLayer]"))
                {
                    TileLayer layer = TileLayer.FromFile(content, reader);
                    tileLayers.Add(layer);
                }
                else if (line.Contains("[CollisionLayer]"))
                {
                    collisionLayer = CollisionLayer.FromFile(reader);
                }
                else if (line.Contains("[ObjectLayer]"))
                {
                    ObjectLayer objLayer = ObjectLayer.FromFile(reader);
                    objectLayers.Add(objLayer);
                }
            }

            // Properties are applied only after every section is read, and the collision-layer
            // starts come after them, so a marked cell overrides a PlayerStart line for the same
            // player. The stream must contain a CollisionLayer section.
            LoadProperties(properties);
            HackLoadCollisionLayerPlayerStarts();
        }

        private void LoadProperties(List<string> properties)
        {
            if (properties == null)
                return;

            int playerStartIndex = 0;
            int numProperties = properties.Count;
            foreach (string property in properties)
            {
                // Each entry is 'key = value' with both sides trimmed, and keys not handled below
                // are ignored; PlayerStart lines fill slots in the order they appear.
                string[] splitProperty = property.Split('=');
                string keyString = splitProperty[0].Trim();
                string valueString = splitProperty[1].Trim();
                switch (keyString)
                {
                    case "Size":
                        string[] sizeValues = valueString.Split('x');
                        size.X = int.Parse(sizeValues[0].Trim());
                        size.Y = int.Parse(sizeValues[1].Trim());
                        break;
                    case "PlayerStart":
                        string[] spawnValues = valueString.Split(',');
                        playerStart[playerStartIndex].X = int.Parse(spawnValues[0].Trim());
                        playerStart[playerStartIndex].Y = int.Parse(spawnValues[1].Trim());
                        playerStartIndex++;
                        break;
                    case "Scrollable":
                        bScrollable = bool.Parse(valueString);
                        break;
                    case "SpawnRect":
                        // Given as x,y,width,height; for example, '2,3,4,5' covers cells 2 to 5
                        // across and 3 to 7 down.
                        string[] spawnRectValues = valueString.Split(',');
                        Rectangle spawnRect = new Rectangle();
                        spawnRect.X = int.Parse(spawnRectValues[0].Trim());
                        spawnRect.Y = int.Parse(spawnRectValues[1].Trim());
                        spawnRect.Width = int.Parse(spawnRectValues[2].Trim());
                        spawnRect.Height = int.Parse(spawnRectValues[3].Trim());
                        spawnRects.Add(spawnRect);
                        break;
                }
            }
        }

        /// <summary>
        /// Scans the collision cells row by row, and a cell value of 2 or more marks the start for
        /// player value minus 2. For example, value 3 at (5,7) sets playerStart[1] to (5,7). Values
        /// 0 and 1 are left alone, and a later cell with the same value wins.
        /// </summary>
        void HackLoadCollisionLayerPlayerStarts()
        {
            int width = collisionLayer.Width;
            int height = collisionLayer.Height;
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    int iCellIndex = collisionLayer.GetCellIndex(x, y);
                    if (iCellIndex >= 2)
                    {
                        int startCellIndex = iCellIndex - 2;
                        playerStart[startCellIndex].X = x;
                        playerStart[startCellIndex].Y = y;
                    }
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, Camera2D camera)
        {
            // The visible range runs from the camera's cell to the cell past the viewport plus one
            // tile, so partly visible edge tiles are drawn. For example, camera (100,0) on a
            // 1280x720 viewport gives cells (1,0) to (22,12).
            Point min = TileEngine.ConvertPositionToCell(camera.Position);
            Point max = TileEngine.ConvertPositionToCell(camera.Position +
                new Vector2(spriteBatch.GraphicsDevice.Viewport.Width + TileEngine.TileWidth,
                    spriteBatch.GraphicsDevice.Viewport.Height + TileEngine.TileHeight));

            int numLayers = tileLayers.Count;
            TileLayer layer = null;
            for (int i = 0; i < numLayers; i++)
            {
                layer = tileLayers[i];
                layer.Draw(spriteBatch, camera, min, max);
            }
        }

        public Point GetRandomSpawnLocation()
        {
            Point spawnIndex = new Point();

            // A rectangle is chosen uniformly, regardless of its size, and then a cell inside it.
            // Random.Next's upper bound is exclusive, so X ranges from X to X + Width - 1. At
            // least one spawn rectangle must exist.
            int rand = random.Next(spawnRects.Count);
            Rectangle rect = spawnRects[rand];
            spawnIndex.X = random.Next(rect.X, rect.X + rect.Width);
            spawnIndex.Y = random.Next(rect.Y, rect.Y + rect.Height);

            return spawnIndex;
        }
    }
}
