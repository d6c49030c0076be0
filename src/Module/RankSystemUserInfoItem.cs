/*
 * Displays one lineup of another player: a fight power label and a row of pooled hero icons under
 * the Heros child. Init resets the label to a placeholder and binds icon components to the
 * children Hero0, Hero1 and so on; GetFriendFightHeroInfoSuccess later fills in the power and
 * heroes from a defence info. RefreshHero sorts the heroes by cell index and splits them: heroes
 * with an index of 9 or less fill the first two slots, and heroes with higher indexes fill the
 * slots from 2 onward. Clear and OnDisable both call the list cache's OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class RankSystemUserInfoItem : Hotfix.IGameHotFixItemInterface
    {
        UILabel _fightLabel;
        GameObject _fightHeroContainer;

        /// <summary>
        /// Slot order follows the child names Hero0, Hero1 and so on; slots 0 and 1 hold formation
        /// heroes, and the rest hold league heroes.
        /// </summary>
        private ListCache<CommonIcon> _fightHeroItemList;

        public int fightWayType = 0;

        public override void Awake()
        {
            _fightLabel = transform.Find("FightPower").GetComponent<UILabel>();
            _fightHeroContainer = transform.Find("Heros").gameObject;

            _fightHeroItemList = new ListCache<CommonIcon>();
        }

        private bool init;
        public void Init(int type)
        {
            fightWayType = type;

            // The placeholder stays until a defence info arrives, and a null info leaves it in
            // place.
            _fightLabel.text = "???";
            _fightHeroItemList.SetUnActive();
            // The first call adds one slot per child; later calls overwrite the existing slots in
            // place, which needs the list to still hold one entry per child.
            if (!init)
            {
                init = true;
                for (int i = 0; i < _fightHeroContainer.transform.childCount; i++)
                {
                    // Children must be named Hero0 up to Hero(childCount-1); otherwise Find
                    // returns null and .gameObject throws.
                    GameObject go = _fightHeroContainer.transform.Find("Hero" + i).gameObject;
                    _fightHeroItemList.Add(GameObjectPoolManager.iconCache.AddComponent(go));
                }
            }
            else
            {
                List<CommonIcon> icons = _fightHeroItemList.GetList();
                for (int i = 0; i < _fightHeroContainer.transform.childCount; i++)
                {
                    GameObject go = _fightHeroContainer.transform.Find("Hero" + i).gameObject;
                    icons[i] = GameObjectPoolManager.iconCache.AddComponent(go);
                }
            }
        }

        public void GetFriendFightHeroInfoSuccess(ArenaDefenceInfo info)
        {
            // A missing info hides every icon but keeps the placeholder power text.
            if (info == null)
            {
                RefreshHero(null);
                return;
            }

            _fightLabel.text = info.fightPower.ToString();

            List<HeroInfo> heroList = info.heros;
            RefreshHero(heroList);
        }

        public void Clear()
        {
            fightWayType = 0;

            _fightLabel.text = "???";
            _fightHeroItemList.OnDisable();
        }

        public void RefreshHero(List<HeroInfo> heros)
        {
            if (heros != null && heros.Count > 0)
            {
                // Working on a copy leaves the caller's list in its original order.
                List<HeroInfo> heroInfos = new List<HeroInfo>();
                List<HeroInfo> formationHeroById = new List<HeroInfo>();
                List<HeroInfo> leagueHeroById = new List<HeroInfo>();
                heroInfos.AddRange(heros);

                heroInfos.Sort(HeroSort);
                foreach (var hero in heroInfos)
                {
                    // Example: cell indexes 3, 12, 1 and 10 sort to 1, 3, 10, 12; 1 and 3 go to
                    // slots 0 and 1, and 10 and 12 go to slots 2 and 3.
                    if (hero.cellIndex <= 9)
                    {
                        formationHeroById.Add(hero);
                    }
                    else
                    {
                        leagueHeroById.Add(hero);
                    }
                }

                // Only two formation heroes are shown, so a third hero with an index of 9 or less
                // is dropped. This loop assumes at least two slots exist.
                for (int i = 0; i < 2; i++)
                {
                    if (i < formationHeroById.Count)
                    {
                        _fightHeroItemList[i].gameObject.SetActive(true);
                        CommonIcon icon = _fightHeroItemList[i];
                        icon.SetSize(86, 86, false);
                        icon.Init(formationHeroById[i]);
                    }
                    else
                    {
                        _fightHeroItemList[i].gameObject.SetActive(false);
                    }
                }

                // League hero i - 2 goes to slot i; surplus slots are hidden, and surplus heroes
                // are not shown.
                for (int i = 2; i < _fightHeroItemList.Count; i++)
                {
                    if (i - 2 < leagueHeroById.Count)
                    {
                        CommonIcon icon = _fightHeroItemList[i];

                        icon.SetSize(86, 86, false);
                        icon.Init(leagueHeroById[i - 2]);

                        _fightHeroItemList[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        _fightHeroItemList[i].gameObject.SetActive(false);
                    }

                }
            }
            else
            {
                if (null != _fightHeroItemList)
                {
                    _fightHeroItemList.SetUnActive();
                }
            }
        }

        /// <summary>
        /// Orders by ascending cellIndex; equal indexes compare as 0, and List.Sort does not keep
        /// the input order of such heroes.
        /// </summary>
        private int HeroSort(HeroInfo a, HeroInfo b)
        {
            if (a.cellIndex > b.cellIndex)
                return 1;
            else if (a.cellIndex < b.cellIndex)
                return -1;
            return 0;
        }

        public override void OnEnable()
        {

        }

        public override void OnDisable()
        {
            _fightHeroItemList.OnDisable();
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {
        }
    }
}
