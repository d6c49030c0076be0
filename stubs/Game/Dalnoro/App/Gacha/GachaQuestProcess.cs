// Stand-in for the client's class GachaQuestProcess: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Quest;

namespace Dalnoro.App.Gacha
{
    public class GachaQuestProcess : BaseQuestProcess
    {
        public QuestInfo Info;

        public void SetProcessComplete(uint p1)
        {
        }

        private object _info;
    }
}
