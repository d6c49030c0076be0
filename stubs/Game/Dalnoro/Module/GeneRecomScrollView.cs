// Stand-in for the client's GeneRecomScrollView: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GeneRecomScrollView : LoopScrollView<MonoBehaviour, HeroInfo>
    {
    }
}
