// Stand-in for the client's TrainingGroup: holds the fields the hot-fix reads.
using UnityEngine;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class TrainingGroup : Dalnoro.App.Activity.NoviceBaseGroup
    {
        public static void Awake(SevenGroup source)
        { }
        public static void RefreshTaskItemList(LevelNoviceGroup source)
        { }
    }
}
