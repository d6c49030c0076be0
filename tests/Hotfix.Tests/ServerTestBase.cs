using System.Linq;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Qingame.Sproto;
using UnityEngine;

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

        // A click on a screen's part, as its wired listener gets it.
        protected static void Click(string module, string path)
        {
            GameObject button = UIManager.GetModule(module).transform.Find(path).gameObject;
            UIEventListener.Get(button).onClick(button);
        }
    }
}
