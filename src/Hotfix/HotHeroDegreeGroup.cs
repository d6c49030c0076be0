/*
 * Replaces the Awake, Init, OnDisable and OnEnable methods of HeroDegreeGroup with bodies that do
 * nothing, so calls to any of these four methods have no effect on the group.
 */
using UnityEngine;
using Qingame.Sproto;
using Dalnoro.App;
using Dalnoro.App.User;
using wxb;
using Dalnoro.Module;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Utils;
namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroDegreeGroup))]
    class HotHeroDegreeGroup
    {
        [ReplaceFunction]
        public static void Awake(HeroDegreeGroup source)
        {
        }

        /// <summary>
        /// Neither heroInfo nor isTweenOver is read, so Init does the same whatever is passed.
        /// </summary>
        [ReplaceFunction]
        public static void Init(HeroDegreeGroup source, HeroInfo heroInfo, bool isTweenOver = true)
        {
        }

        [ReplaceFunction]
        private static void OnDisable(HeroDegreeGroup source)
        {
        }

        [ReplaceFunction]
        private static void OnEnable(HeroDegreeGroup source)
        {
        }


    }
}
