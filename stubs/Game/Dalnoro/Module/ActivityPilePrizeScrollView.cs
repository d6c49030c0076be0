// Stand-in for the client's ActivityPilePrizeScrollView: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityPilePrizeScrollView : LoopScrollView<ActivityPilePrizeItem, ActivityPilePrizeItemInfo>
    {
    }
}
