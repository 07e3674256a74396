/*
 * Wraps a value so that XML serialization records its runtime type. WriteXml writes the concrete
 * type name as a "type" attribute and serializes the value with an XmlSerializer for that type,
 * and ReadXml reads the attribute back to choose the serializer. Implicit conversions let code
 * assign the wrapped value and the wrapper to each other, and a null value gives a null wrapper.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml;

namespace ObmeDor.Core
{
    public class CustomSerializer<ItemType> : IXmlSerializable
    {
        private ItemType _parameters;
        public static implicit operator CustomSerializer<ItemType>(ItemType p)
        {
            if (p != null)
                return new CustomSerializer<ItemType>(p);
            else
                return null;
        }
        public static implicit operator ItemType(CustomSerializer<ItemType> p)
        {
            if (p != null && !p.Equals(default(ItemType)))
                return p.Parameters;
            else
                return default(ItemType);
        }
        public CustomSerializer() { }
        public CustomSerializer(ItemType parameters)
        {
            _parameters = parameters;
        }
        public ItemType Parameters
        {
            get
            {
                return _parameters;
            }
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // The name is written without an assembly, so Type.GetType resolves it only from the
            // executing assembly or mscorlib.
            Type type = Type.GetType(reader.GetAttribute("type"));
            reader.ReadStartElement(); // <_parameters>

            _parameters =
                (ItemType)new XmlSerializer(type).Deserialize(reader);

            reader.ReadEndElement(); // </_parameters>
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // The attribute must be written before the nested element. A null value throws here,
            // because GetType is called on it.
            writer.WriteAttributeString("type", _parameters.GetType().ToString());
            new XmlSerializer(_parameters.GetType()).Serialize(writer, _parameters);
        }
    }
}
