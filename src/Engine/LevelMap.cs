/*
 * Loads a level description from a text file of marked sections and serves room text, door state
 * managers and game event data by name. Load gathers each section's lines through
 * MapLayer.LoadStringList and applies the properties first, because the room directory they set
 * prefixes every room path. It then reads each listed room file whole into a dictionary keyed by
 * its listed name. The cleared array holds one entry per room in list order, matching
 * GetRoomIndex, and IsLevelClear reports whether every entry is nonzero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace ObmeDor.Engine
{
    public class LevelMap
    {
        public string startingRoom;
        public string roomDir;
        public int[] cleared;

        private List<string> roomList = new List<string>();
        private Dictionary<string, string> roomDictionary = new Dictionary<string, string>();
        private Dictionary<string, string> gameEventsDictionary = new Dictionary<string, string>();
        private Dictionary<string, DoorStateManager> doorStateManagerDictionary = new Dictionary<string, DoorStateManager>();

        public LevelMap()
        {

        }

        /// <summary>
        /// An empty array counts as clear. Before Load has run, cleared is null and this throws.
        /// </summary>
        public bool IsLevelClear()
        {
            int arrayLength = cleared.GetLength(0);

            for (int i = 0; i < arrayLength; i++)
            {
                if (cleared[i] == 0)
                {
                    return false;
                }
            }

            return true;
        }


        public bool GetEventString(string eventName, out string eventData)
        {
            return gameEventsDictionary.TryGetValue(eventName, out eventData);
        }



        public string GetRoomString(int index)
        {
            string roomName = roomList[index];
            return GetRoomString(roomName);

        }

        public string GetRoomString(string name)
        {
            string roomString = "";
            // TryGetValue overwrites the empty-string default, so an unknown room name returns
            // null rather than an empty string.
            roomDictionary.TryGetValue(name, out roomString);
            return roomString;
        }



        /// <summary>
        /// Linear scan with ordinal string equality; the first match wins and -1 means the name is
        /// not listed.
        /// </summary>
        public int GetRoomIndex(string name)
        {
            for (int i = 0; i < roomList.Count; i++)
            {
                if (roomList[i] == name)
                {
                    return i;
                }
            }
            return -1;
        }

        public DoorStateManager GetDoorStateManager(string name)
        {
            DoorStateManager outStateManager = null;
            doorStateManagerDictionary.TryGetValue(name, out outStateManager);
            return outStateManager;
        }

        //Master Level Map Loading
        public void Load(string filename)
        {
            List<string> propertyList = new List<string>();
            List<string> eventStringList = new List<string>();
            List<string> doorStateManagerList = new List<string>();

            using (StreamReader reader = new StreamReader(filename))
            {

                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine().Trim();

                    // Blank lines, lines starting with '#' and any other line outside a section
                    // are skipped. A marker counts if it appears anywhere in the line, and a
                    // repeated section replaces the earlier one.
                    if (string.IsNullOrEmpty(line) || string.Compare(line, 0, "#", 0, 1) == 0)
                    {
                        //empty line or commented line, do nothing
                    }
                    else if (line.Contains("[Properties]"))
                    {
                        propertyList = MapLayer.LoadStringList(reader, "[PropertiesEnd]");
                    }
                    else if (line.Contains("[Rooms]"))
                    {
                        roomList = MapLayer.LoadStringList(reader, "[RoomsEnd]");
                    }
                    else if (line.Contains("[GameEvents]"))
                    {
                        eventStringList = MapLayer.LoadStringList(reader, "[GameEventsEnd]");
                    }
                    else if (line.Contains("[DoorStateManagers]"))
                    {
                        doorStateManagerList = MapLayer.LoadStringList(reader, "[DoorStateManagersEnd]");
                    }
                }
            }//using

            LoadProperties(propertyList);

            roomDictionary.Clear();
            for (int i = 0; i < roomList.Count; i++)
            {
                // This is plain concatenation, so the directory must end with a separator:
                // "rooms/" plus "a.txt" gives "rooms/a.txt". Without a RoomDirectory property,
                // this load keeps the value from an earlier Load, or null, which concatenates as
                // empty.
                string fullRoomPath = roomDir + roomList[i];

                string roomString = "";
                using (StreamReader roomReader = new StreamReader(fullRoomPath))
                {

                    roomString = roomReader.ReadToEnd();

                }

                // A room listed twice throws here, since Dictionary.Add rejects duplicate keys;
                // door names and event names below behave the same way.
                roomDictionary.Add(roomList[i], roomString);
            }

            doorStateManagerDictionary.Clear();
            for (int i = 0; i < doorStateManagerList.Count; i++)
            {
                AddDoorStateManager(doorStateManagerList[i]);
            }

            gameEventsDictionary.Clear();
            for (int i = 0; i < eventStringList.Count; i++)
            {
                string eventString = eventStringList[i];

                string[] eventParts = eventString.Split(new char[] { '=' }, 2);
                // The value runs from the first '=' to the end. A line with no '=' throws.
                gameEventsDictionary.Add(eventParts[0].Trim(), eventParts[1].Trim());

            }

            // The array is recreated on every Load, so all rooms start uncleared.
            cleared = new int[roomList.Count];
        }

        private void AddDoorStateManager(string data)
        {
            // Expects "doorName, keyName, bool", and fewer than three fields throws. The key name
            // None means no key, and Boolean.Parse accepts only true or false in any letter case,
            // throwing otherwise.
            string[] doorData = data.Split(',');

            string doorName = doorData[0].Trim();

            string keyName = doorData[1].Trim();
            DoorStateManager manager = new DoorStateManager(doorName);
            if (keyName != "None")
            {
                manager.SetKeyName(keyName);
            }
            manager.SetInitalPowerState(Boolean.Parse(doorData[2].Trim()));
            doorStateManagerDictionary.Add(doorName, manager);
        }

        //Load Level Properites - an extensible way to load level information

        private void LoadProperties(List<string> properties)
        {
            if (properties == null)
            {
                return;
            }

            int listLength = properties.Count;
            for (int i = 0; i < listLength; i++)
            {
                string lineString = properties[i];

                // Split with no count keeps only the text between the first and second '=':
                // "RoomDirectory=a=b" gives "a". A line without '=' throws, and names other than
                // the two below are ignored.
                string[] propData = lineString.Split('=');

                string propName = propData[0].Trim();
                string propValue = propData[1].Trim();

                switch (propName)
                {
                    case "StartingRoom":
                        startingRoom = propValue;
                        break;
                    case "RoomDirectory":
                        roomDir = propValue;
                        break;
                }
            }

        }


    }
}
