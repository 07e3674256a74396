/*
 * Keeps drone templates in an untyped list and exposes them to XmlSerializer as a typed array
 * property. Each read of the getter builds a new array copy, and the setter replaces the whole
 * list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Collections;

namespace ObmeDor.CMA
{
    [XmlRoot("DroneTemplateManager")]
    public class DroneTemplateManager
    {
        private ArrayList templates;

        public DroneTemplateManager()
        {
            templates = new ArrayList();
        }

        [XmlElement("droneTemplates")]
        public DroneTemplate[] droneTemplates
        {
            get
            {
                DroneTemplate[] tempArray = new DroneTemplate[templates.Count];
                templates.CopyTo(tempArray);
                return tempArray;
            }
            set
            {
                // A null assignment leaves the current templates in place instead of clearing
                // them.
                if (value == null) return;
                templates.Clear();
                foreach (DroneTemplate instance in value)
                    templates.Add(instance);
            }
        }


        public int AddDroneTemplate(DroneTemplate template)
        {
           // Returns the zero-based index the template was stored at.
           return templates.Add(template);
        }
    }
}
