// Stand-in for the client's DisplayHeroSV: the scroll view of the hero showcase, a loop scroll view of DisplayHeroInfo.
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DisplayHeroSV : LoopScrollView<MonoBehaviour, DisplayHeroInfo>
    {
    }
}
