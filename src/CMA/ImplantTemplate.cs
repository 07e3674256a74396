/*
 * Plain serializable records: an implant template with a name and an integer cost, and a container
 * that holds an array of such templates.
 */
using System;

using System.Xml.Serialization;
using ObmeDor.Core;

using ObmeDor.Engine;

using Microsoft.Xna.Framework;

namespace ObmeDor.CMA
{
    [Serializable]
    public class ImplantTemplate
    {
        public string name;
        public int cost;
    }

    [Serializable]
    public class ImplantTemplates
    {
        public ImplantTemplate[] implants;
    }
}
