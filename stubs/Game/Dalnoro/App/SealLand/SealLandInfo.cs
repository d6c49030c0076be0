// Stand-in for the client's seal-land camp state: the highest level reached in one camp.
namespace Dalnoro.App.SealLand
{
    public class SealLandInfo
    {
        public byte camp;
        public uint maxLevel;
    }
}
