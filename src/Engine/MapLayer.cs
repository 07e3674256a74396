/*
 * Stores a grid of integer cell indices, with -1 for an empty cell, and reads or writes it as
 * text. Cells are addressed as map[y, x], so Width is the second dimension and Height the first.
 * RemoveIndex and ReplaceIndex rewrite every matching cell. SaveMap writes a [Map] block that
 * LoadMap reads back, provided the caller has already consumed the [Map] line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;

namespace ObmeDor.Engine
{
    public class MapLayer
    {
        protected int[,] map;

        /// <summary>
        /// Leaves map null, so LoadMap must set it before any other member is used.
        /// </summary>
        public MapLayer()
        {


        }

        public MapLayer(int width, int height)
        {
            map = new int[height, width];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    map[y, x] = -1;
                }
            }
        }

        public MapLayer(int[,] existingMap)
        {
            // Clone gives this layer its own array, so later edits do not reach the caller's map.
            map = (int[,])existingMap.Clone();
        }

        public int Width
        {
            get { return map.GetLength(1); }
        }

        public int Height
        {
            get { return map.GetLength(0); }
        }

        public int GetCellIndex(int x, int y)
        {
            return map[y, x];
        }

        public int GetCellIndex(Point point)
        {
            return map[point.Y, point.X];
        }

        public void SetCellIndex(int x, int y, int cellIndex)
        {
            map[y, x] = cellIndex;
        }

        public void SetCellIndex(Point point, int cellIndex)
        {
            map[point.Y, point.X] = cellIndex;
        }



        /// <summary>
        /// Clears cells holding existingIndex and shifts higher indices down by one so the indices
        /// stay contiguous; removing 3 turns 2, 3, 5 into 2, -1, 4. For an existingIndex of 0 or
        /// more, empty cells stay at -1.
        /// </summary>
        public void RemoveIndex(int existingIndex)
        {
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if (map[y, x] == existingIndex)
                    {
                        //remove index
                        map[y, x] = -1;
                    }
                    else if (map[y, x] > existingIndex)
                    {
                        //shift down
                        map[y, x] -= 1;
                    }
                }
            }

        }

        public void ReplaceIndex(int existingIndex, int newIndex)
        {
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if (map[y, x] == existingIndex)
                    {
                        //replace index
                        map[y, x] = newIndex;
                    }

                }
            }
        }

        /// <summary>
        /// Fills a rectangle, skipping cells that fall outside the map; x = -2 with w = 5 fills
        /// columns 0 to 2.
        /// </summary>
        public void SetDataRect(int x, int y, int w, int h, int value)
        {
            for (int j = y; j < y + h; j++)
            {
                for (int i = x; i < x + w; i++)
                {
                    if (IndexValid(i, j))
                    {
                        map[j, i] = value;
                    }
                }
            }
        }

        private bool IndexValid( int x, int y)
        {
            if ( x < 0 || y < 0)
                  return false;
            if (x >= Width || y >= Height)
                return false;
            return true;
        }

       

        public void SaveMap(StreamWriter writer)
        {
            writer.WriteLine("[Map]");


            for (int y = 0; y < this.Height; y++)
            {
                string line = string.Empty;

                for (int x = 0; x < this.Width; x++)
                {
                    // Each row becomes one line of space-separated values with a trailing space,
                    // which LoadMap's Trim removes.
                    line += this.map[y, x].ToString() + " ";

                }

                writer.WriteLine(line);

            }


            writer.WriteLine("[MapEnd]");
            writer.WriteLine();
        }

        /// <summary>
        /// Reads rows up to a [MapEnd] line or the end of the stream, skipping blank lines and
        /// lines that start with #. The reader must already be past the [Map] line, because every
        /// other line is parsed as numbers and int.Parse throws on text. Width comes from the first
        /// row: a shorter later row throws, extra values are dropped, and with no rows at all
        /// mapInput[0] throws.
        /// </summary>
        public void LoadMap(StreamReader reader)
        {
            List<List<int>> mapInput = new List<List<int>>();
            bool bDone = false;


            while (bDone == false)
            {
                if (reader.EndOfStream)
                {
                    bDone = true;
                    continue;
                }

                string line = reader.ReadLine().Trim();

                if (string.Compare(line, 0, "#", 0, 1) == 0 ||
                    string.IsNullOrEmpty(line))
                {
                    continue;
                }

                if (line.Contains("[MapEnd]") == true)
                {
                    bDone = true;
                    continue;
                }



                List<int> currentRow = new List<int>();


                // Repeated spaces produce empty tokens, which are skipped.
                string[] tokens = line.Split(' ');
                int numTokens = tokens.GetLength(0);

                foreach (string token in tokens)
                {
                    if (!string.IsNullOrEmpty(token))
                    {
                        currentRow.Add(int.Parse(token));
                    }
                }

                mapInput.Add(currentRow);
            }

            int width = mapInput[0].Count;
            int height = mapInput.Count;
            map = new int[height, width];


            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    SetCellIndex(i, j, mapInput[j][i]);
                }
            }


        }

        /// <summary>
        /// Uses the same skipping rules as LoadMap and returns each trimmed line until one
        /// containing endTag, which is consumed but not returned.
        /// </summary>
        public static List<string> LoadStringList(StreamReader reader, string endTag)
        {
            List<string> list = new List<string>();
            bool bDone = false;

            while (bDone == false)
            {
                if (reader.EndOfStream)
                {
                    bDone = true;
                    continue;
                }

                string line = reader.ReadLine().Trim();

                if (string.Compare(line, 0, "#", 0, 1) == 0 ||
                    string.IsNullOrEmpty(line))
                {
                    continue;
                }

                if (line.Contains(endTag) == true)
                {
                    bDone = true;
                    continue;
                }

                list.Add(line);




            }

            return list;
        }
    }
}
