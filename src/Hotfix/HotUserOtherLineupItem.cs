/*
 * Patches the lineup row that shows another player's heroes. Init refills empty icon slots before
 * running the replaced Init. RefreshHero skips the replaced refresh when there is nothing to show,
 * and afterwards forces every icon to 85 by 85. Both reach private fields of UserOtherLineupItem
 * through ClassPrivateTool.
 */
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(UserOtherLineupItem))]
    class HotUserOtherLineupItem
    {
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_RefreshHero;

        [ReplaceFunction()]
        static new void Init(UserOtherLineupItem item, int type)
        {
            var _fightHeroItemList = ClassPrivateTool.GetPrivateField(item, "_fightHeroItemList", null) as ListCache<CommonIcon>;
            var _fightHeroContainer = ClassPrivateTool.GetPrivateField(item, "_fightHeroContainer", null) as UnityEngine.GameObject;
            var temp = _fightHeroItemList.GetList();
            // A null slot i is refilled with a pooled icon component on the container child named
            // "Hero" plus i, so slot 2 looks for Hero2. If that child does not exist, the slot
            // stays null.
            for (int i = 0; i < temp.Count; ++i)
            {
                if (temp[i] == null)
                {
                    var heroSlot = _fightHeroContainer.transform.Find("Hero" + i);
                    if (heroSlot != null)
                    {
                        temp[i] = GameObjectPoolManager.iconCache.AddComponent(heroSlot.gameObject);
                    }
                }
            }
            __Hotfix_Init.Invoke(item, type);
        }


        [ReplaceFunction()]
        static new void RefreshHero(UserOtherLineupItem item, List<HeroInfo> heros)
        {
            var _fightHeroItemList = ClassPrivateTool.GetPrivateField(item, "_fightHeroItemList", null) as ListCache<CommonIcon>;
            // A null hero list with no icon in any slot leaves the replaced RefreshHero uncalled.
            // If any icon exists, the replaced method still runs with the null list.
            if (heros == null)
            {
                var heroItems = _fightHeroItemList.GetList();
                bool iconExist = false;
                for (int i = 0; i < heroItems.Count; i++)
                {
                    if (heroItems[i] != null)
                    {
                        iconExist = true;
                        break;
                    }
                }

                if (!iconExist)
                {
                    return;
                }
            }
            __Hotfix_RefreshHero.Invoke(item, heros);
            // After the replaced refresh, icons whose width is not already 85 are resized to 85 by
            // 85.
            if (_fightHeroItemList != null && _fightHeroItemList.Count > 0)
            {
                for (int i = 0; i < _fightHeroItemList.Count; ++i)
                {
                    if (_fightHeroItemList[i].GetIconWidth() != 85)
                    {
                        _fightHeroItemList[i].SetSize(85, 85);
                    }
                }
            }
        }
    }
}
