/*
 * Replaces the pool's destroy step so it drops its game object, its ItemGetItemEffect reference
 * and its effect list, clearing the list first so any other holder of that same list sees it
 * empty.
 */
using Dalnoro.Module;
using Dalnoro.Hotfix;
using wxb;


namespace Dalnoro.Hotfix
{

    /// <summary>
    /// 获得特效对象池
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ItemGetEffetPool))]
    class HotItemGetEffetPool
    {
        private static wxb.Hotfix __Hotfix_OnDestory;

        /// <summary>
        /// 销毁
        /// </summary>
        [ReplaceFunction]
        public static void OnDestory(ItemGetEffetPool source)
        {
            source.gameObject = null;
            source.ItemGetItemEffect = null;
            if (source.effectList != null)
                source.effectList.Clear();

            source.effectList = null;
        }
    }
}
