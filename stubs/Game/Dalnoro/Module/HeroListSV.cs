// Stand-in for the client's HeroListSV: holds the fields the hot-fix reads.
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class HeroListSV : LoopScrollView<HeroListItem, HeroInfo>
    {
    }
}
