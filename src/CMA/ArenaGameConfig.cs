/*
 * Holds the arena match settings kept in the save data: game mode, difficulty, map, lighting,
 * projection and one on/off flag per program modifier. A new config starts on map 0 with lighting
 * 1 and projection 0, and the first modifier is switched on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using ObmeDor.Core;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class ArenaGameConfig
    {
        public EGameMode mode;
        public EDifficultyLevels difficulty;
        public int map;
        public bool[] modifiers;
        public int mapLighting;
        public int projection;

        public ArenaGameConfig()
        {
            modifiers = new bool[(int)EProgramModifers.NumTypes];
            modifiers[0] = true; // default on - vibration
            map = 0;
            mapLighting = 1;
            projection = 0;
        }
    }
}
