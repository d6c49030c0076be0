// Stand-in for the client's CustomizeShowDefined: the customisable looks by kind.
// Its config file name (Table) appears nowhere in src: the stand-in's own.
using System.Collections.Generic;
using Dalnoro.Enums;

namespace Dalnoro.Defined
{
    public class CustomizeShowDefined
    {
        public const string Table = "customizeShow";

        private static CustomizeShowDefined _instance;

        public static CustomizeShowDefined GetInstance()
        {
            return _instance ?? (_instance = new CustomizeShowDefined());
        }

        public List<CustomizeShowDefinition> list = new List<CustomizeShowDefinition>();

        public List<CustomizeShowDefinition> GetList(CustomizeShowType type)
        {
            return list.FindAll(p => p.type == type);
        }

        public CustomizeShowDefinition GetDefinitionByItemId(CustomizeShowType type, uint itemId)
        {
            return list.Find(p => p.type == type && p.itemId == itemId);
        }

        public uint GetResId(CustomizeShowType type, uint id)
        {
            CustomizeShowDefinition def = list.Find(p => p.type == type && p.id == id);
            return def != null ? def.resId : id;
        }
    }
}
