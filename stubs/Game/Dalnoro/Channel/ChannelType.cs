// Stand-in for the client's ChannelType: statistics events sent to the channel.

namespace Dalnoro.Channel
{
    public static class ChannelType
    {
        public const int BuyDiamond = 5;
    }
}
