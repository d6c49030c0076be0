/*
 * Wraps the task list's sort comparison so that any pair where either entry lacks pInfo compares
 * as equal (0) and never reaches the original comparer, whose result is returned otherwise.
 */
using wxb;
using Dalnoro.Module;
using Dalnoro.App.Activity;
using Dalnoro.App.Quest;

namespace Dalnoro.Hotfix {
    /// <summary>
    /// Hot-fix for activity UI display and refreshing.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityDoctorLabTaskSv))]
    class HotActivityDoctorLabTaskSv {
        static wxb.Hotfix __Hotfix_Sort;

        [ReplaceFunction]
        static int Sort(ActivityDoctorLabTaskSv sv, ActivityDoctorLabTaskItemInfo x, ActivityDoctorLabTaskItemInfo y) {
            if(x.pInfo == null || y.pInfo == null) {
                return 0;
            }

            return (int)__Hotfix_Sort.Invoke(sv, x, y);
        }
    }
}
