// Stand-in for the client's class EnergyExchangeProcess: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Quest;

namespace Dalnoro.App.EnergyExchange
{
    public class EnergyExchangeProcess : BaseQuestProcess
    {
        public virtual void OnExchangeEvent(EnergyExchangeType type)
        {
        }

        public QuestInfo Info;

        public void SetProcessComplete(object p1)
        {
        }
    }
}
