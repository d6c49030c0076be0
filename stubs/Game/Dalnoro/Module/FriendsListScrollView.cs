// Stand-in for the client's FriendsListScrollView: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Friends;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FriendsListScrollView : LoopScrollView<FriendsItem, FriendsItemInfo>
    {
    }
}
