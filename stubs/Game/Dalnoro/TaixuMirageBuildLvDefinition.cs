// Stand-in for the client's mirage building level definition: the level's cost and parameters.
namespace Dalnoro
{
    public class TaixuMirageBuildLvDefinition
    {
        public uint id;
        public uint level;
        public byte type;
        public uint[] levelupItemIds = new uint[0];
        public uint[] levelupItemNums = new uint[0];
        public string param1;
        public string param2;
        public string param3;
        public string param4;
        public string param5;
    }
}
