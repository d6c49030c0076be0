// Stand-in for the client's IntroductionType: the kinds of chat hyper-link.

namespace Dalnoro.Enums
{
    public enum IntroductionType : uint
    {
        ChatHyperText = 1,
        ChatHyperShare = 2,
        ChatHyperSystem = 3,
    }
}
