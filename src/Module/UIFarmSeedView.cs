/*
 * Picks the model for a planted seed from the time elapsed since its server start time. Before the
 * seed definition's matureTime it shows modelId1 and schedules a Tick refresh for the moment of
 * maturity. After that it shows modelId2. A zero model id falls back to model 301.
 */
using Dalnoro.App;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class UIFarmSeedView : UIFarmFaerisView
    {
        private HomeworldFarmItemInfo info;
        public void InitFarmInfo(HomeworldFarmItemInfo info)
        {
            this.info = info;
            RefreshModel2(true);
        }

        public override void OnDisable()
        {
            base.OnDisable();
            // Cancels the maturity refresh together with the base state timeouts.
            Tick.RemoveTimeoutInvoke(TimeOutRefreshModel);
        }

        public void TimeOutRefreshModel()
        {
            RefreshModel2();
        }

        public void RefreshModel2(bool Reset = false)
        {
            // Any earlier scheduled refresh is cancelled first, so only one is ever pending.
            Tick.RemoveTimeoutInvoke(TimeOutRefreshModel);
            if (info != null)
            {
                var def = HomeworldFarmDefined.GetInstance().GetSeedDef(info.itemId);
                var startTime = TimeUtil.ToServerLocalDateTime(info.startTime);
                var spaceTime = (TimeManager.GetServerLocalDateTime() - startTime);
                // For example, with a matureTime of 600 and 450 seconds elapsed, modelId1 is shown
                // and a refresh fires in 150 seconds; at that point just over 600 seconds have
                // passed, so modelId2 is shown.
                var nowTime = spaceTime.TotalSeconds;
                if (def != null)
                {
                    if (nowTime > def.matureTime)
                    {
                        if (def.modelId2 != 0)
                        {
                            Init(def.modelId2,Reset);
                        }
                        else
                        {
                            // The fallback calls Init without passing Reset, so the machine only
                            // changes to idle.
                            Init(301);
                        }
                    }
                    else
                    {
                        if (def.modelId1 != 0)
                        {
                            Init(def.modelId1, Reset);
                            //返回执行下次强制更新执行
                            Tick.AddTimeoutInvoke(TimeOutRefreshModel, (float)(def.matureTime - nowTime));
                        }
                        else
                        {
                            Init(301);
                        }
                    }
                }
            }
        }
    }
}
