// Stand-in for the client's fountain quest tracker: counts spins of the fountain types its quest names (para2).
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.TreviFountain;
using Dalnoro.Enums;

namespace Dalnoro.App.Quest
{
    public class TreviFountainsQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            TreviFountainManager.OnGetAwardGridCompelete += OnGetAwardGridCompelete;
        }

        public override void Destroy()
        {
            TreviFountainManager.OnGetAwardGridCompelete -= OnGetAwardGridCompelete;
            base.Destroy();
        }

        private void OnGetAwardGridCompelete(TreviFountainType type, uint times, List<TreviGroupDefinition> list)
        {
            if (Info != null && System.Array.IndexOf(Info.processParam.para2.ToByteArray(), (byte)type) >= 0)
            {
                SetProcessComplete(Info.CurrentStep + times);
            }
        }
    }
}
