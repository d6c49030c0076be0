// Stand-in helper for the client's row readers: sets a definition's public fields from the row's columns of the same name.
using System;
using System.Reflection;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    internal static class DefinitionColumns
    {
        // Numbers, strings and bools ("1"/"true") as they are, arrays of them split at ','; a column the row lacks leaves its field.
        public static T Read<T>(T def, BS2Info info, int[] node)
        {
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = field.FieldType;
                if (!info.TryGetValue(node, field.Name, out string v) || string.IsNullOrEmpty(v))
                {
                    continue;
                }
                if (type.IsArray && Value(type.GetElementType(), "0") != null)
                {
                    string[] parts = v.Split(',');
                    Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
                    for (int i = 0; i < parts.Length; i++)
                    {
                        array.SetValue(Value(type.GetElementType(), parts[i]), i);
                    }
                    field.SetValue(def, array);
                }
                else if (Value(type, v) is object value)
                {
                    field.SetValue(def, value);
                }
            }
            return def;
        }

        internal static object Value(Type type, string v)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return v;
            }
            if (type == typeof(bool))
            {
                return v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            return type.IsPrimitive ? Convert.ChangeType(double.Parse(v, System.Globalization.CultureInfo.InvariantCulture), type) : null;
        }
    }
}
