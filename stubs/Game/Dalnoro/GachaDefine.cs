// Stand-in for the client's GachaDefine: its pool types (src names only Senior: pool 2, the senior summon, as src's
// QuickButlerManager and GachaFuncGuideGroup read it).
namespace Dalnoro
{
    public static class GachaDefine
    {
        public enum EPoolType
        {
            Senior = 2,
        }
    }
}
