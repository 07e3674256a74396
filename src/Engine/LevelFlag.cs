/*
 * Named level flag carrying a type tag and slots for a boolean, a number and text; the constructor
 * sets only the name.
 */
using Microsoft.Xna.Framework;
using ObmeDor.CMA;
using ObmeDor.CMA.GameObjects;

namespace ObmeDor.Engine {
    public class LevelFlag {
        public string name;
        public LevelFlagType type;
        public bool boolean;
        public int number;
        public string text;

        public LevelFlag(string name) {
            this.name = name;
        }
    }
}
