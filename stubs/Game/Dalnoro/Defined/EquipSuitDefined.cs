// Stand-in for the client's EquipSuitDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class EquipSuitDefined
    {
        private static EquipSuitDefined _instance;

        public static EquipSuitDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new EquipSuitDefined();
            }
            return _instance;
        }
        // Suit rows by suit id, as loaded.
        public Dictionary<uint, EquipSuitDefinition> dict = new Dictionary<uint, EquipSuitDefinition>();
        public EquipSuitDefinition GetEquipSuitDef(uint suitId)
        {
            return dict.TryGetValue(suitId, out var def) ? def : null;
        }
    }
}
