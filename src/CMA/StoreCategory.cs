/*
 * Holds one store category as read and written by XmlSerializer: a name, an enable flag, a count
 * of free items, description lines, and items that may be plain StoreItem or StoreItemWeapon
 * elements.
 */
using System;
using System.Xml.Serialization;

namespace ObmeDor.CMA
{
    [XmlRootAttribute]
    public class StoreCategory
    {
        [XmlElementAttribute("name")]
        public string name;
        [XmlElementAttribute("bEnabled")]
        public bool bEnabled;
        [XmlElementAttribute("numFree")]
        public int numFree;
        [XmlArrayAttribute("description")]
        public string[] description;
        /// <summary>
        /// Listing both item types lets the serializer keep StoreItemWeapon entries as that
        /// subclass inside the StoreItem array.
        /// </summary>
        [XmlArrayItemAttribute(Type=typeof(StoreItem))]
        [XmlArrayItemAttribute(Type=typeof(StoreItemWeapon))]
        public StoreItem[] items;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to build instances.
        /// </summary>
        public StoreCategory()
        {
        }
    }
}
