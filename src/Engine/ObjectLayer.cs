/*
 * A map layer that also carries a name and a list of object description lines. Save writes the
 * name, the object lines and the map data as marked sections. FromFile reads them back in any
 * order and applies the properties only once the layer's end marker or the end of the stream is
 * reached.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ObmeDor.Engine
{
	public class ObjectLayer : MapLayer
	{
        public string name;
        /// <summary>
        /// Each entry is written verbatim as one line between [ObjectList] and [ObjectListEnd].
        /// </summary>
        List<string> objectList = new List<string>();

		public ObjectLayer()
		{
		}
		
		public ObjectLayer(int width, int height) : base(width, height)
		{
		}

        public string GetObjectString(int index)
        {
            return objectList[index];
        }

        public int GetObjectCount()
        {
            return objectList.Count;
        }

		/// <summary>
		/// Section order written: [ObjectLayer], properties, object list, then the map data from
		/// SaveMap, then [ObjectLayerEnd]. FromFile finds sections by their markers, not by this
		/// order.
		/// </summary>
		public void Save(StreamWriter writer)
		{
            writer.WriteLine("[ObjectLayer]");
            writer.WriteLine("[Properties]");
            // A null name writes "Name=", which reads back as an empty string.
            writer.WriteLine("Name=" + name);
            writer.WriteLine("[PropertiesEnd]");
            writer.WriteLine();

            writer.WriteLine("[ObjectList]");
            
            int length = objectList.Count;
            for (
            int i = 0;
            i < length;
            ++i)
            {
                writer.WriteLine(objectList[i]);
            }            

            writer.WriteLine("[ObjectListEnd]");
            writer.WriteLine();

            SaveMap(writer);
            writer.WriteLine("[ObjectLayerEnd]");
            writer.WriteLine();
        }

        /// <summary>
        /// Reads until [ObjectLayerEnd], which Save writes, or the end of the stream.
        /// </summary>
        public static ObjectLayer FromFile(StreamReader reader)
        {
            ObjectLayer map = new ObjectLayer();
            // Stays null when no [Properties] section appears; LoadProperties then returns at once
            // and name stays null.
            List<string> properties = null;

            bool bStop = false;
            while (bStop == false)
            {
                if (reader.EndOfStream == true)
                {
                    bStop = true;
                    continue;
                }
                string line = reader.ReadLine().Trim();
                if (!string.IsNullOrEmpty(line))
                {
                    // Markers match anywhere in the trimmed line, and lines matching none are
                    // skipped.
                    if (line.Contains("[Map]"))
                    {
                        map.LoadMap(reader);
                    }
                    else if (line.Contains("[ObjectList]"))
                    {
                        // A later [ObjectList] section replaces an earlier one.
                        map.objectList = LoadStringList(reader, "[ObjectListEnd]");
                    }
                    else if (line.Contains("[Properties]"))
                    {
                        properties = LoadStringList(reader, "[PropertiesEnd]");
                    }
                    else if (line.Contains("[ObjectLayerEnd]"))
                    {
                        bStop = true;
                    }
                }
            }
            // Properties are applied after the whole layer is read, so their section can come
            // before or after the map.
            map.LoadProperties(properties);
            return map;
        }

        void LoadProperties(List<string> properties)
        {
            if (properties == null) return;
            
            int count = properties.Count;
            for (int i = 0; i < count; ++i)
            {
                // Each property line needs an '=' or line[1] throws; the value runs from the first
                // '=' to the end, so it may hold '=' itself.
                string[] line = properties[i].Split(new char[] { '=' }, 2);
                string key = line[0].Trim();
                string value = line[1].Trim();

                // Only Name is recognised; any other key is ignored.
                switch (key)
                {
                    case "Name":
                        {
                            name = value;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }
	}
}
