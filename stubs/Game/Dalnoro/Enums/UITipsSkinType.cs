// Stand-in for the client's UITipsSkinType: the names of the client's tip skins.
namespace Dalnoro.Enums
{
    public class UITipsSkinType
    {
        public const string FetterTipsSkin = "FetterTipsSkin";
        public const string PetSkinTipSkin = "PetSkinTipSkin";
    }
}
