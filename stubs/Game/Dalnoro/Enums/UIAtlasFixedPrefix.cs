// Stand-in for the client's UIAtlasFixedPrefix: fixed prefixes of sprite names in the atlases.
namespace Dalnoro.Enums
{
    public class UIAtlasFixedPrefix
    {
        public const string CommonIconCamp = "CommonIconCamp";
    }
}
