// Stand-in for the client's ActivityPilePrizeTimesScrollView: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityPilePrizeTimesScrollView : LoopScrollView<ActivityPilePrizeTimesItem, ActivityInfo>
    {
    }
}
