// Stand-in helper for the client's row readers: sets a definition's public fields from the row's columns of the same name, and
// reads a table of rows from the config the host gave (GlobalLogic.ReadTables).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    internal static class DefinitionColumns
    {
        // A table of rows, where its config is given: the table is emptied (as the client does before it reads one), then each row
        // is read into a new definition (its columns by field name), which reads its extra columns (ParseExtend, which src
        // patches) and is added.
        public static void ReadTable<T>(string name, Action clear, Action<T> add) where T : new()
        {
            byte[] bytes;
            string xml;
            if (!DefinedManager.TryByteStream2(name, out bytes, out xml))
            {
                return;
            }
            clear();
            DefinedManager.ReadRows(name, (info, node) =>
            {
                T def = Read(new T(), info, node);
                (def as BaseGameHotfixBsDefineExtend)?.ParseExtend(info, node);
                add(def);
            });
        }

        // A table of rows kept as a list.
        public static void ReadTable<T>(string name, ICollection<T> list) where T : new()
        {
            ReadTable<T>(name, list.Clear, list.Add);
        }

        // A table of rows kept by a key of each row.
        public static void ReadMap<K, T>(string name, IDictionary<K, T> map, Func<T, K> key) where T : new()
        {
            ReadTable<T>(name, map.Clear, def => map[key(def)] = def);
        }

        // A table of rows kept in lists, one list a key of the rows.
        public static void ReadGroups<K, T>(string name, IDictionary<K, List<T>> map, Func<T, K> key) where T : new()
        {
            ReadTable<T>(name, map.Clear, def =>
            {
                List<T> list;
                if (!map.TryGetValue(key(def), out list))
                {
                    map[key(def)] = list = new List<T>();
                }
                list.Add(def);
            });
        }

        // Numbers, enums, strings and bools ("1"/"true") as they are, arrays and lists of them split at ','; an award list from
        // the columns <name>Types, <name>Ids and <name>Nums (as ActivityItemList); a map of lists from the columns <name><key> (key a number).
        // A column the row lacks leaves its field.
        public static T Read<T>(T def, BS2Info info, int[] node)
        {
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = field.FieldType;
                string v;
                info.TryGetValue(node, field.Name, out v);
                if (type == typeof(List<AwardInfoDefinition>))
                {
                    string types, ids, nums;
                    if (info.TryGetValue(node, field.Name + "Ids", out ids))
                    {
                        info.TryGetValue(node, field.Name + "Types", out types);
                        info.TryGetValue(node, field.Name + "Nums", out nums);
                        field.SetValue(def, new ActivityItemList(types, ids, nums).list);
                    }
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    Type[] kv = type.GetGenericArguments();
                    IDictionary map = (IDictionary)field.GetValue(def);
                    foreach (string key in info.keys)
                    {
                        if (map != null && key.StartsWith(field.Name) && key.Length > field.Name.Length && char.IsDigit(key[field.Name.Length])
                            && info.TryGetValue(node, key, out v) && List(kv[1], v) is object list)
                        {
                            map[Value(kv[0], key.Substring(field.Name.Length))] = list;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(v) && (List(type, v) ?? Value(type, v)) is object value)
                {
                    field.SetValue(def, value);
                }
            }
            return def;
        }

        // An array or list of numbers, enums, strings or bools from a cell split at ','; null for another type.
        static object List(Type type, string v)
        {
            bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            Type element = type.IsArray ? type.GetElementType() : isList ? type.GetGenericArguments()[0] : null;
            if (element == null || Value(element, "0") == null)
            {
                return null;
            }
            string[] parts = v.Split(',');
            Array array = Array.CreateInstance(element, parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                array.SetValue(Value(element, parts[i]), i);
            }
            return isList ? Activator.CreateInstance(type, array) : array;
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
            if (type.IsEnum)
            {
                return System.Enum.ToObject(type, Value(System.Enum.GetUnderlyingType(type), v));
            }
            return type.IsPrimitive ? Convert.ChangeType(double.Parse(v, System.Globalization.CultureInfo.InvariantCulture), type) : null;
        }
    }
}
