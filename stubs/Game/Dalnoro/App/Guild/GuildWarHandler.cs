// Stand-in for the client's GuildWarHandler: the guild war state the server last sent.
using Qingame.Sproto;

namespace Dalnoro.App.Guild
{
    public class GuildWarHandler
    {
        public SpRpcResult lastState;

        public void SetWarState(SpRpcResult result)
        {
            lastState = result;
        }
    }
}
