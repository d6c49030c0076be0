// Stand-in for the client's ActivityShopScrollView: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityShopScrollView : LoopScrollView<ActivityShopItem, ActivityShopItemInfo>
    {
    }
}
