// Stand-in for the client's fountain flag quest tracker: on a spin of its fountain type, counts up to the highest flag reached.
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.TreviFountain;
using Dalnoro.Enums;

namespace Dalnoro.App.Quest
{
    public class TreviFountainsFlagQuestProcess : BaseQuestProcess
    {
        private TreviFountainType _type;

        public override void Init(QuestInfo info)
        {
            base.Init(info);
            _type = (TreviFountainType)info.processParam.para2.ToInt32();
            TreviFountainManager.OnGetAwardGridCompelete += OnGetAwardGridCompelete;
        }

        public override void Destroy()
        {
            TreviFountainManager.OnGetAwardGridCompelete -= OnGetAwardGridCompelete;
            base.Destroy();
        }

        private void OnGetAwardGridCompelete(TreviFountainType type, uint times, List<TreviGroupDefinition> list)
        {
            if (list == null || type != _type)
            {
                return;
            }
            uint maxFlag = 0;
            foreach (TreviGroupDefinition grid in list)
            {
                if (grid.flag > maxFlag)
                {
                    maxFlag = grid.flag;
                }
            }
            if (maxFlag > Info.CurrentStep)
            {
                SetProcessComplete(maxFlag);
            }
        }
    }
}
