/*
 * A serializable record of a store item's name, its cost and a description held as an array of
 * strings; it carries data only, with no behaviour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using System.Xml.XPath;

namespace ObmeDor.CMA
{
    [Serializable]
    public class StoreItemTemplate
    {
        public string name;
        public int cost;

        public string[] description;
    }
}
