// Stand-in for the client's ActivityDefined: the activity config table (main activities by id, each with its child rows).
// The config file names of the main table and of the child tables of the client's own activity kinds appear nowhere in src:
// Table and the *Table names below are the stand-in's own (src names those of its own kinds, HotfixActivityDefined).
using System;
using System.Collections.Generic;
using System.Reflection;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityDefined
    {
        private static readonly ActivityDefined _instance = new ActivityDefined();

        public const string Table = "activity";
        public const string CardDayTable = "activity_cardDay", CarnivalTable = "activity_carnival", DoctorLabTable = "activity_doctor",
            FundLevelTable = "activity_fundLevel", GachaTable = "activity_gacha", LoginDayTable = "activity_loginDay",
            NoviceTable = "activity_novice", PayPrizeTable = "activity_payPrize", RouletteTable = "activity_roulette",
            ShopTable = "activity_shop", SupplyTable = "activity_supply", PilePrizeTable = "activity_pilePrize";

        public Dictionary<uint, ActivityDefinition> activityMap = new Dictionary<uint, ActivityDefinition>();

        public static ActivityDefined GetInstance()
        {
            return _instance;
        }

        public ActivityDefinition GetActivityDefinition(uint id)
        {
            ActivityDefinition def;
            activityMap.TryGetValue(id, out def);
            return def;
        }

        public BaseChildActivityDefinition GetChildActivityDefinition(ActivityDefinition def, uint subId)
        {
            if (def == null || def.childList == null)
            {
                return null;
            }
            return def.childList.Find(p => p.subId == subId);
        }

        public ActivityShopDefinition GetShopDefById(uint id, uint subId)
        {
            return GetChildActivityDefinition(GetActivityDefinition(id), subId) as ActivityShopDefinition;
        }

        // Hands a parsed child list to its main activity; rows added to the list later belong to it too.
        public void SetMainActivity(List<BaseChildActivityDefinition> childList, uint id)
        {
            ActivityDefinition def = GetActivityDefinition(id);
            if (def != null)
            {
                def.childList = childList;
            }
        }

        // The columns every child row has: those of BaseChildActivityDefinition's fields, by their names, and its claim limit.
        public void PhaseChildCommonXml(BaseChildActivityDefinition def, BS2Info info, int[] node)
        {
            if (def == null || info == null)
            {
                return;
            }
            DefinitionColumns.Read<BaseChildActivityDefinition>(def, info, node);
            string v;
            int i;
            if (info.TryGetValue(node, "limit", out v) && int.TryParse(v, out i))
            {
                def._limit = i;
            }
        }

        // A child table of the client's own activity kinds: each row read as every child row is (the common columns, its own,
        // then its extra columns), and the rows of one activity handed to it as its child list.
        // A kind whose rows the client makes through its definition's Create is handed that Create.
        public void ReadChildren<T>(string name, Func<BS2Info, int[], T> create = null) where T : BaseChildActivityDefinition, new()
        {
            Dictionary<uint, List<BaseChildActivityDefinition>> lists = new Dictionary<uint, List<BaseChildActivityDefinition>>();
            DefinedManager.ReadRows(name, (info, node) =>
            {
                T def;
                if (create != null)
                {
                    def = create(info, node);
                }
                else
                {
                    def = new T();
                    PhaseChildCommonXml(def, info, node);
                    PhaseChildColumns(def, info, node);
                    def.ParseExtend(info, node);
                }
                List<BaseChildActivityDefinition> list;
                if (!lists.TryGetValue(def.id, out list))
                {
                    lists[def.id] = list = new List<BaseChildActivityDefinition>();
                    SetMainActivity(list, def.id);
                }
                list.Add(def);
            });
        }

        // A child's own columns, where the client's names are not shown in src: each public field of the child's class is read
        // from the column of its name (numbers, flags, text, comma lists; an award as "type,id,count"; an award list from the
        // columns <name>Types, <name>Ids and <name>Nums). Other kinds of field are left as they are.
        public void PhaseChildColumns(BaseChildActivityDefinition def, BS2Info info, int[] node)
        {
            Func<string, string> column = key => { string v; info.TryGetValue(node, key, out v); return v; };
            foreach (FieldInfo field in def.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                string v = column(field.Name);
                Type t = field.FieldType;
                if (t == typeof(ActivityItemList))
                {
                    field.SetValue(def, new ActivityItemList(column(field.Name + "Types"), column(field.Name + "Ids"), column(field.Name + "Nums")));
                }
                else if (v == null)
                {
                    continue;
                }
                else if (DefinitionColumns.Value(t, v) is object value)
                {
                    field.SetValue(def, value);
                }
                else if (t == typeof(AwardInfoDefinition))
                {
                    uint[] a = v.ToUintArray();
                    field.SetValue(def, a.Length < 3 ? null : new AwardInfoDefinition((byte)a[0], a[1], (int)a[2]));
                }
                else if (t == typeof(int[]) || t == typeof(List<int>))
                {
                    field.SetValue(def, t.IsArray ? (object)v.ToIntArray() : new List<int>(v.ToIntArray()));
                }
                else if (t == typeof(uint[]) || t == typeof(List<uint>))
                {
                    field.SetValue(def, t.IsArray ? (object)v.ToUintArray() : new List<uint>(v.ToUintArray()));
                }
                else if (t == typeof(byte[]))
                {
                    field.SetValue(def, v.ToByteArray());
                }
            }
        }
    }
}
