/*
 * Describes how the engine is put together, as strings read from an XML file. These are class
 * names for level, gameplay, events, screens, saving, audio, loading and pad textures, plus the
 * startup screens, font asset names and the menu background. LoadGameClasses opens the file
 * read-only and deserializes it with XmlSerializer.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using ObmeDor.Engine;
using System.IO;
using System.Xml.Serialization;

namespace ObmeDor.Engine
{
    [System.Serializable]
    public class GameSetup
    {
        public string levelClass;
        public string gameplayClass;
        public string gameEventsClass;
        public string gameScreensClass;
        public string saveGameContainerClass;
        public string audioManagerClass;
        public string loadingScreenClass;
        public string startupGameScreen;
        public string startupMenuScreen;
        public string gamePadTexturesClass;

        public string defaultFont;
        public string menuFont;
        public string smallFont;
        public string mediumFont;
        public string largeFont;

        public string menuBackground;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor; each public field maps to an
        /// element of the same name.
        /// </summary>
        public GameSetup()
        {

        }

        /// <summary>
        /// The stream is closed whether or not Deserialize succeeds; a bad file throws.
        /// </summary>
        public static GameSetup LoadGameClasses(string filename)
        {
            GameSetup gameSetup;

            FileStream fileStream = File.Open(filename, FileMode.Open, FileAccess.Read);
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(GameSetup));
                gameSetup = (GameSetup)serializer.Deserialize(fileStream);
            }
            finally
            {
                fileStream.Close();
            }

            return gameSetup;
        }
    }
}
