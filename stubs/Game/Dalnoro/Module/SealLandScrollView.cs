// Stand-in for the client's SealLandScrollView: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.SealLand;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class SealLandScrollView : LoopScrollView<SealLandItem, SealLandItemInfo>
    {
    }
}
