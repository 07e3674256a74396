/*
 * Link from a door to a door in another room, plus the triggers attached to it.
 * CreateFromStringArray reads the direction X and Y as integers, then the room and door names, all
 * trimmed: {" 1", "0", "hall", "east"} gives direction (1, 0). int.Parse throws on fields that are
 * not integers.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ObmeDor.Engine {
    public class DoorPortal {
        public string targetRoom;
        public string targetDoor;
        public Vector2 targetDir;
        public List<Trigger> triggers;

        public static DoorPortal CreateFromStringArray(string[] data) {
            DoorPortal d = new DoorPortal();
            d.targetDir.X = int.Parse(data[0].Trim());
            d.targetDir.Y = int.Parse(data[1].Trim());
            d.targetRoom = data[2].Trim();
            d.targetDoor = data[3].Trim();

            return d;
        }

        public DoorPortal() {
            this.triggers = new List<Trigger>();
        }
    }
}
