// Stand-in for the client's ClothesExpDefined: a definition table; holds the rows the client loads into it.

namespace Dalnoro.Defined
{
    public class ClothesExpDefined
    {
        private static ClothesExpDefined _instance;

        public static ClothesExpDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ClothesExpDefined();
            }
            return _instance;
        }
        public ClothesExpDefinition GetMaxDef(byte p0)
        { return default; }
        public ClothesExpDefinition GetRobotExpDefByLevel(byte p0, uint p1)
        { return default; }
        public ClothesExpDefinition GetSkinExpDefByExp(byte p0, int p1)
        { return default; }
    }
}
