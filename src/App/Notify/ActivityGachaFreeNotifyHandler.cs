/*
 * Shows a dot for a gacha activity once its free draw has come back. It re-broadcasts every
 * second, so the dot appears without any other event. Init registers the one-second tick and
 * Destroy removes it.
 */
using Dalnoro.App.Notify;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;

namespace Dalnoro.App.Notify
{
    public class ActivityGachaFreeNotifyHandler : MultiNotifyHandle
    {
        public ActivityGachaFreeNotifyHandler(int type) : base(type)
        {

        }

        public override void Init()
        {
            base.Init();
            Tick.AddFixedSecondsInvoke(FreeTimeTick, 1);
        }

        public override void Destroy()
        {
            base.Destroy();
            Tick.RemoveFixedSecondsInvoke(FreeTimeTick);
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override int GetCountById(object id)
        {
            var info = ActivityManager.GetActivityInfo((uint)id);
            var gachaData = ActivityManager.activityGachaHandler.GetData(info.id);
            if (gachaData != null && gachaData.def != null && gachaData.def.freeTime != 0)
            {
                // The next free draw is due at the last free-draw time plus the cooldown. For
                // example, a last draw at 1000, a cooldown of 300 and a server time of 1300 give
                // an interval of 0, so the dot shows.
                var interval = gachaData.freeTime + gachaData.def.freeTime - TimeManager.serverLocalTimestamp;
                if (interval <= 0)
                {
                    return 1;
                }
            }
            return 0;
        }

        public void FreeTimeTick(float delta)
        {
            // Each tick dispatches every listed gacha that has a non-zero cooldown, whether or not
            // the cooldown has elapsed; GetCountById then decides the count.
            var gachaInfos = ActivityManager.GetActivityListByType("gacha", true);
            for (int i = 0; i < gachaInfos.Count; i++)
            {
                var info = gachaInfos[i];
                var gachaData = ActivityManager.activityGachaHandler.GetData(info.id);
                if (gachaData != null && gachaData.def != null && gachaData.def.freeTime != 0)
                {
                    DispatchNotifyWithId(gachaData.def.id);
                }
            }
        }
    }
}
