/*
 * Byte codes for kinds of game objects and pickups, exposed as static fields. NumTypes in each
 * class is the number of codes that type-indexed arrays use, and Null is code zero. The fields are
 * static but neither const nor readonly, so they can be reassigned at run time.
 */
using Microsoft.Xna.Framework;
using ObmeDor.Engine;


namespace ObmeDor.CMA.GameObjects {
    public static class CMAObjectTypes {
        public static byte Null = 0;
        public static byte Player = 1;
        public static byte Static = 2;
        public static byte Enemy = 3;
        public static byte Spawner = 4;
        public static byte Destructable = 5;
        public static byte Pickup = 6;
        public static byte Door = 7;
        public static byte DoorObject = 8;
        public static byte Item = 9;
        public static byte ItemHolder = 10;
        public static byte Trigger = 11;

        public static byte NumTypes = 12;
    }
    public static class CMAPickupTypes {
        public static byte Ammo = 0;
        public static byte Health = 1;
        public static byte NumTypes = 2;
        // Crates are not dropped as pickups, so NumTypes leaves them out.
        public static byte Crate = 2;
    }
}
