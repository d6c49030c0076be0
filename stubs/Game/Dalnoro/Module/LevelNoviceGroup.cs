// Stand-in for the client's LevelNoviceGroup: holds the fields the hot-fix reads.
using UnityEngine;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class LevelNoviceGroup : Dalnoro.App.Activity.NoviceBaseGroup
    {
        public void RefreshTaskItemList()
        { }
        public static void Awake(SevenGroup source)
        { }
    }
}
