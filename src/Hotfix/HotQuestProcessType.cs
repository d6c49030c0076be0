/*
 * Overrides QuestProcessType.isLessProcess so that every type value from ARENA through TRIAL_TOWER
 * inclusive returns true. All other values are passed to the function behind
 * __Hotfix_isLessProcess.
 */
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 工程的枚举也支持热更
    /// </summary>
    [ReplaceType(typeof(QuestProcessType))]
    [AutoInitAndRelease]
    class HotQuestProcessType
    {
        private static wxb.Hotfix __Hotfix_isLessProcess;

        [ReplaceFunction]
        public static bool isLessProcess(int type)
        {
            //新竞技场  竞技场  1v1 试炼之塔
            if (type >= (int)QuestProcessType.ARENA && type <= (int)QuestProcessType.TRIAL_TOWER)
            {
                return true;
            }

            return (bool)__Hotfix_isLessProcess.Invoke(null, type);
        }
    }
}
