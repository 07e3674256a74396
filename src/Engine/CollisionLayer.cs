/*
 * Collision data stored as a map layer, which writes itself between section markers and reads
 * itself back from a text stream.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace ObmeDor.Engine
{
    public class CollisionLayer : MapLayer
    {
        public CollisionLayer()
            : base()
        {
        }

        public CollisionLayer(int width, int height)
            : base(width, height)
        {
        }

        /// <summary>
        /// Writes a "[CollisionLayer]" header and "[CollisionLayerEnd]" trailer around the map,
        /// followed by a blank line, as FromFile and RoomMap read them.
        /// </summary>
        public void Save(System.IO.StreamWriter writer)
        {
            writer.WriteLine("[CollisionLayer]");
            this.SaveMap(writer);
            writer.WriteLine("[CollisionLayerEnd]");
            writer.WriteLine();
        }

        public static CollisionLayer FromFile(System.IO.StreamReader reader)
        {
            // Starts from the empty default layer, which is returned as is if the stream ends
            // before any [Map] section.
            CollisionLayer layer = new CollisionLayer();

            bool done = false;
            while (!done)
            {
                if (reader.EndOfStream == true)
                {
                    done = true;
                    break;
                }

                // Lines are trimmed and matched with Contains, so a marker is found anywhere in a
                // line; any other line, including the [CollisionLayer] header, is skipped.
                string line = reader.ReadLine().Trim();
                if (!String.IsNullOrEmpty(line))
                {
                    if (line.Contains("[Map]"))
                    {
                        // LoadMap reads the map body from the same reader, so scanning resumes
                        // after whatever it consumed.
                        layer.LoadMap(reader);
                    }
                    else if (line.Contains("[CollisionLayerEnd]"))
                    {
                        // Reading stops at the end marker, leaving the reader just past it for the
                        // caller.
                        done = true;
                    }
                }
            }

            return layer;
        }
    }
}
