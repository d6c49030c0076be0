// Stand-in for the client's EquipSuitDefined: a definition table; holds the rows the client loads into it.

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
        public EquipSuitDefinition GetEquipSuitDef(uint p0)
        { return default; }
    }
}
