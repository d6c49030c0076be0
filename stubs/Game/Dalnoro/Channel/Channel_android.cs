// Stand-in for the client's Android channel: a ChannelBase like the others.

namespace Dalnoro.Channel
{
    public class Channel_android : ChannelBase
    {
        // The player's identity as the channel's sign-in gave it; none, as nobody signs in here.
        public string identity;

        public string GetIdentity()
        {
            return identity;
        }
    }
}
