/*
 * Holds the credits as an array of text lines in a single public field.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObmeDor.Engine;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;



namespace ObmeDor.CMA
{
    public class CreditsText
    {

        public string[] text;
    }
}
