/*
 * Lists door states from Locked, fixed at 0, through Closed, Closing and Opening to Open at 4.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.Engine
{
    // Door States
    public enum DoorState
    {
        Locked = 0,
        Closed,
        Closing,
        Opening,
        Open,
    }
}
