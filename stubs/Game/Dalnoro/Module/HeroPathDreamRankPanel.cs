// Stand-in for the client's HeroPathDreamRankPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroPathDreamRankPanel : BasePanel
    {
    }
}
