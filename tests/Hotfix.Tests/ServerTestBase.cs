using System.Linq;
using Dalnoro.App.Net;
using Qingame.Sproto;

namespace Hotfix.Tests
{
    // The test answers as the game server: a kept request of the command gets its answer.
    public abstract class ServerTestBase
    {
        protected static void Answer(string command, SpObject data)
        {
            SocketConnection.Answer(SocketConnection.Pending.Single(r => r.Command == command), new SpRpcResult(data));
        }

        protected static SpList<SpObject> List(params SpObject[] items)
        {
            return new SpList<SpObject>(items);
        }
    }
}
