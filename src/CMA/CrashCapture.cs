using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using System.Xml.Serialization;

using ObmeDor.Engine;

//this is used for testing crashing to serialize a gamestate for debugging purposes

namespace ObmeDor.CMA
{
    /// <summary>
    /// A snapshot of the object lists that can be serialized to record the game state when a crash
    /// is being tested.
    /// </summary>
    [Serializable]
    public class CrashCapture
    {
        public List<GameObject> players;
        public List<GameObject> enemies;
        public List<GameObject> spawners;

        public CrashCapture()
        {
        }
        
    }
}
