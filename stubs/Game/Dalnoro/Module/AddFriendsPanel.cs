// Stand-in for the client's AddFriendsPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AddFriendsPanel : BasePanel
    {
        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnRefreshClick(GameObject go)
        {
        }
    }
}
