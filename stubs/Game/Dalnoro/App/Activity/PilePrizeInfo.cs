// Stand-in for the client's PilePrizeInfo: one tier of a cumulative-prize activity (its goal, the progress toward it, whether it was claimed), kept as a quest state.
using System;
using System.Collections.Generic;
using Dalnoro.App.Quest;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class PilePrizeInfo : QuestInfo
    {
        public uint subId;
        public new ActivityPilePrizeDefinition Definition;
        public long needStep;
        public int getTimes;
        public List<PilePrizeInfo> subList = new List<PilePrizeInfo>();

        public PilePrizeInfo()
        {
        }

        public ActivityInfo activityInfo;

        public PilePrizeInfo(ActivityInfo activityInfo, ActivityPilePrizeDefinition definition)
        {
            this.activityInfo = activityInfo;
            if (activityInfo != null)
            {
                Id = activityInfo.id;
                CurrentStep = activityInfo.step;
            }
            Definition = definition;
            if (definition != null)
            {
                subId = definition.subId;
                needStep = definition.stepMax;
            }
        }

        public new bool IsStepComplete
        {
            get { return needStep > 0 && CurrentStep >= needStep; }
        }

        public new bool CanGetAward
        {
            get { return IsStepComplete && !hasGetAward; }
        }

        public void SetSubList(List<PilePrizeInfo> list)
        {
            subList = list ?? new List<PilePrizeInfo>();
        }
    }
}
