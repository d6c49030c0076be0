// Stand-in for the client's HeroIconRankRarityDef: the hero ranks and rarities an icon frame stands for.
namespace Dalnoro.Defined
{
    public class HeroIconRankRarityDef
    {
        public byte[] ranks;
        public byte[] raritys;
    }
}
