/*
 * Holds one drone type's stats for XmlSerializer, which fills each public field from the XML
 * attribute named in that field's XmlAttribute tag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml;
using System.Xml.Serialization;

using ObmeDor.Core;


namespace ObmeDor.CMA
{
	public class DroneTemplate
	{
		[XmlAttribute("name")]
		public string name;

		[XmlAttribute("modelName")]
		public string modelName;

		[XmlAttribute("size")]
		public int size;

		[XmlAttribute("health")]
		public int health;


		[XmlAttribute("attackRate")]
		public float attackRate;

		[XmlAttribute("baseDamage")]
		public int baseDamage;

		[XmlAttribute("moveSpeed")]
		public float moveSpeed;

		[XmlAttribute("turnSpeed")]
		public float turnSpeed;
	}
} // ObmeDor.CMA
