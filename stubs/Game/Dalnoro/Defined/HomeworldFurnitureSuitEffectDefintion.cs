// Stand-in for the client's HomeworldFurnitureSuitEffectDefintion: a furniture suit bonus and the pieces it needs.
namespace Dalnoro.Defined
{
    public class HomeworldFurnitureSuitEffectDefintion
    {
        public uint suitNum;
        public byte additionType;
        public string param1;
        public string param2;
    }
}
