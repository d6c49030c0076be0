/*
 * Shows one lineup of up to six hero slots and a pet icon. Init builds the slot components once,
 * sorts the heroes by cellIndex, fills slots by their UI index and clears every slot left without
 * a hero.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;

using Dalnoro.App.Property;

using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    /// <summary>
    /// 龙之战车角色设置阵容item
    /// </summary>
    public class GearSetFormationItem : IGameHotFixItemInterface
    {
        // 英雄格子列表
        private List<ArenaChampionFormationHeroIcon> _heroList;

        // 宠物
        private IconLoad _petIcon;

        public override void Awake()
        {

        }

        public void Init(List<HeroInfo> heros, PetNewInfo petInfo)
        {
            //与arenausebox那个不同，这个item会被频繁set或者setfalse，所以要保证只会把对应的英雄格子创建一次，不然会卡顿
            if (_heroList == null)
            {
                _heroList = new List<ArenaChampionFormationHeroIcon>();
                // Any of Hero0 to Hero5 that is absent is skipped, so _heroList can hold fewer
                // than six entries; later indices are checked against its count.
                for (int i = 0; i < 6; i++)
                {
                    var T = transform.Find("Heros/Hero" + i);
                    if (T != null)
                    {
                        var hero = T.AddComponent<ArenaChampionFormationHeroIcon>();
                        _heroList.Add(hero);
                    }
                }
                _petIcon = transform.Find("PetIcon/Icon").AddComponent<IconLoad>();
            }

            // Sorts the caller's list in place. The slot walk below clears from j up to each
            // index, so it relies on the indices arriving in ascending order.
            heros.Sort(HeroSort);

            //宠物
            if (petInfo != null)
            {
                _petIcon.Init("Icon/Unit", petInfo.headIconId);
            }
            else
            {
                _petIcon.Clear();
            }

            //英雄
            int j = 0;
            // Example with six slots and heroes at UI indices 1 and 4: slot 0 is cleared and 1
            // filled, then 2 and 3 are cleared and 4 filled. That leaves j at 5, and the last loop
            // clears slot 5.
            for (int i = 0; i < heros.Count; i++)
            {
                var heroPos = heros[i];
                int index = HotfixUIUtil.GetUIIndexByCellIndex(heroPos.cellIndex);
                // A hero whose index is past the last slot is skipped and j stays where it was.
                if (index < _heroList.Count)
                {
                    for (int k = j; k < index; k++)
                    {
                        _heroList[k].Clear();
                    }
                    _heroList[index].Init(heroPos);
                    j = index + 1;
                }
            }

            for (int i = j; i < _heroList.Count; i++)
            {
                _heroList[i].Clear();
            }
        }

        //英雄排序规则
        private int HeroSort(HeroInfo x, HeroInfo y)
        {
            // Orders ascending by cellIndex; equal cells return 0.
            if (x.cellIndex > y.cellIndex)
            {
                return 1;
            }
            else if (x.cellIndex < y.cellIndex)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }
    }
}
