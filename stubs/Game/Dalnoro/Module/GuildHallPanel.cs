// Stand-in for the client's GuildHallPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildHallPanel : BasePanel
    {
        public void Awake()
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }
    }
}
