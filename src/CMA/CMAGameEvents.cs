/*
 * Registers the CMA event names with GameEventSystem and keeps each returned string in a public
 * static field. The constructor and the LoadEvents override do nothing, so registration happens
 * only through these static initializers.
 */
using Microsoft.Xna.Framework;

using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class CMAGameEvents : GameEvents
    {
        /// <summary>
        /// These initializers run no later than the first access to any static field of the class.
        /// </summary>
        public static string OpenDoors = GameEventSystem.RegisterEvent("OpenDoors");
        public static string CloseDoors = GameEventSystem.RegisterEvent("CloseDoors");
        public static string PowerDoor = GameEventSystem.RegisterEvent("PowerDoor");
        public static string DisplayMessage = GameEventSystem.RegisterEvent("DisplayMessage");
        public static string StartRoom = GameEventSystem.RegisterEvent("StartRoom");
        public static string EnterRoom = GameEventSystem.RegisterEvent("EnterRoom");
        public static string ClearRoom = GameEventSystem.RegisterEvent("ClearRoom");
        public static string ClearLevel = GameEventSystem.RegisterEvent("ClearLevel");

        public CMAGameEvents()
        {
        }
        public override void LoadEvents()
        {
        }
    }
}
