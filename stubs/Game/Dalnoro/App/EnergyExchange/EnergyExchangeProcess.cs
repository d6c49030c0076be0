// Stand-in for the client's class EnergyExchangeProcess: a quest counting energy exchanges, as EnergyExchangeManager tells them.
// Left empty: OnExchangeEvent (src's patch replaces it and does not call it).
using System;
using System.Collections.Generic;
using Dalnoro.App.Quest;

namespace Dalnoro.App.EnergyExchange
{
    public class EnergyExchangeProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            EnergyExchangeManager.OnExchangeEvent += OnExchangeEvent;
        }

        public override void Destroy()
        {
            base.Destroy();
            EnergyExchangeManager.OnExchangeEvent -= OnExchangeEvent;
        }

        public virtual void OnExchangeEvent(EnergyExchangeType type)
        {
        }
    }
}
