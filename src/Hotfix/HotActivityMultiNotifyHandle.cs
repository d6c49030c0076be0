/*
 * Counts notifications over ActivityMultiNotifyHandle's private _params map: each key is read as
 * an activity id and passed with its value to NotifyManager.GetCount. The loop stops at the first
 * entry with a non-zero count and returns that count, so the result shows whether any counted
 * entry has notifications, not their total.
 */
using wxb;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.App.Notify;


namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityMultiNotifyHandle))]
    class HotActivityMultiNotifyHandle
    {
        private static wxb.Hotfix __Hotfix_Load;

        [ReplaceFunction]
        public static int GetCount(ActivityMultiNotifyHandle handle)
        {
            int count = 0;
            var _params = handle.GetPrivateField("_params") as Dictionary<object, int>;
            foreach (var item in _params)
            {
                var actid = GetUint(item.Key);
                var bok = true;
                if (actid != 0)
                {
                    var def = ActivityDefined.GetInstance().GetActivityDefinition(actid);
                    if (def != null && (uint)(HotActivityManager.HotfixNotNarrowActivityOpenRange(def)) == 1 ) // 冲返活动不限制活动时间
                    {
                        bok = false;
                    }
                }
                if (bok)
                {
                    count += NotifyManager.GetCount(item.Value, item.Key);
                    if (count != 0)
                    {
                        return count;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// A null key, or one whose text is not a uint, gives 0, and id 0 skips the definition
        /// lookup so the entry is counted.
        /// </summary>
        private static uint GetUint(object id)
        {
            if (id == null)
            {
                return 0u;
            }
            uint result = 0u;
            uint.TryParse(id.ToString(), out result);
            return result;
        }
    }
}
