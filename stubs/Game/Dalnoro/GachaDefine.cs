// Stand-in for the client's GachaDefine: its pool types (src names only Senior and shows no number).
namespace Dalnoro
{
    public static class GachaDefine
    {
        public enum EPoolType
        {
            Senior,
        }
    }
}
