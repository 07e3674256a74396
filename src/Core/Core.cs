using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ObmeDor.Core
{
    /// <summary>
    /// Reflection helpers.
    /// </summary>
    public class Core
    {
        // pass in the fully qualified name
        // ex:  "ObmeDor.CMA.CyborgAI"
        static public object CreateObjectByName(string objectName)
        {
            // Any failure, such as an unknown type or no public parameterless constructor, returns
            // null instead of throwing, so callers must check for null.
            object createObj;
            try
            {
                Type type = Type.GetType(objectName, true);
                createObj = Activator.CreateInstance(type);
            }
            catch
            {
                createObj = null;
            }
            return createObj;
        }

        // function to get the values of an enum as a list
        static public List<T> GetValuesList<T>()
        {
            // E.g. typeof(TEnum) if TEnum = EMyEnum
            Type enumType = typeof(T);

            List<T> valuesList = new List<T>();
            // Just double-checking at runtime
            if (enumType.IsEnum)
            {
                // Public static fields of an enum are exactly its members, returned in declaration
                // order. A non-enum T gives an empty list.
                FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
                foreach (FieldInfo field in fields) // looping throught all enum fields
                    valuesList.Add((T)field.GetValue(null));
            }
            return valuesList;
        }
    } // class Core
} // ObmeDor.Core
