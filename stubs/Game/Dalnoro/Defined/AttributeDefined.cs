// Stand-in for the client's AttributeDefined: the table of attribute definitions, keyed by type name.
// Its config file name (Table) appears nowhere in src: the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AttributeDefined
    {
        public const string Table = "attribute";

        private static AttributeDefined _instance;

        public List<AttributeDefinition> list = new List<AttributeDefinition>();

        public static AttributeDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new AttributeDefined();
            }
            return _instance;
        }

        public AttributeDefinition GetAttributeDefinition(string type)
        {
            return list.Find(d => d.type == type);
        }

        public string GetName(string type)
        {
            AttributeDefinition def = GetAttributeDefinition(type);
            return def != null ? def.typeName : string.Empty;
        }

        public string GetShowValue(AttributeDefinition def, double value)
        {
            return ValueTOString(def, value);
        }

        public static string ValueTOString(AttributeDefinition attrDef, double value)
        {
            if (attrDef != null && attrDef.isPercentage)
            {
                return (value * 100).ToString("0.##") + "%";
            }
            return value.ToString("0.##");
        }
    }
}
