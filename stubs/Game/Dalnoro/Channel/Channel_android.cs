// Stand-in for the client's Android channel: a ChannelBase like the others.

namespace Dalnoro.Channel
{
    public class Channel_android : ChannelBase
    {
    }
}
