/*
 * Fills the top arena's UI pieces and works out its match data. It lays out hero icons for own,
 * robot and two-sided fight line-ups by mapping cell indexes to icon slots. It sums fight power,
 * either from recorded strings or from heroes while a pet entry is set on them for the call only.
 * It finds the weekend match slots and the state of a match from server time. It orders champion
 * records, builds local sample bracket data in a cached static list, pairs records into groups and
 * sorts those groups. It also has week and date-format helpers.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Arena;
using UnityEngine;
using Dalnoro.App.Fight;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Util
{
    public static class TopArenaUtil
    {
        /// <summary>
        /// Fills the head icon, nickname and level label from the user record; the head icon's Init
        /// gets 1 as its last argument.
        /// </summary>
        public static void SetUser(UserInfo userInfo, PlayerHeadIcon playerHeadIcon, UILabel nameLabel, UILabel levelLabel, UILabel fightPowerLabel)
        {
            playerHeadIcon.Init(userInfo.headId, userInfo.headBorderId, userInfo.headPath, (byte)1);
            nameLabel.text = userInfo.nickName;
            levelLabel.text = userInfo.level.ToString();
        }

        /// <summary>
        /// Comparer for List.Sort that orders heroes by ascending cellIndex, so SetHeroList places
        /// them in that order.
        /// </summary>
        private static int HeroSort(HeroInfo a, HeroInfo b)
        {
            if (a.cellIndex > b.cellIndex)
            {
                return 1;
            }
            else if (a.cellIndex < b.cellIndex)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Places one line-up on up to six icons. Each entry's cellIndex is mapped to a UI slot by
        /// UnitFightPlace, and the hero comes from HeroManager by uid. Every icon is hidden first,
        /// so only slots that get a found hero end up shown.
        /// </summary>
        public static void SetHeroList2(List<FightPositionInfo> list, ListCache<CommonIcon> commonIcons)
        {
            if (list != null)
            {
                commonIcons.SetUnActive();
                for (int i = 0; i < list.Count; i++)
                {
                    int uiIconIndex = Dalnoro.Enums.UnitFightPlace.GetUIIndexByCellIndex(list[i].cellIndex);
                    // A negative mapping is moved to slot 0 rather than skipped, so an unmapped
                    // cell shares the first icon and can overwrite it.
                    if (uiIconIndex < 0)
                    {
                        uiIconIndex = 0;
                    }
                    HeroInfo heroInfo = HeroManager.GetInfoByUid(list[i].uid);
                    // Slots 6 and above are ignored, so only the first six icons are ever shown.
                    if (uiIconIndex < 6)
                    {
                        if (heroInfo != null)
                        {
                            commonIcons[uiIconIndex].gameObject.SetActive(true);
                            commonIcons[uiIconIndex].SetSize(100, 100);
                            commonIcons[uiIconIndex].Init(heroInfo);
                            commonIcons[uiIconIndex].numLabel = heroInfo.level.ToString();
                        }
                        else
                        {
                            commonIcons[uiIconIndex].gameObject.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                commonIcons.SetUnActive();
            }
        }

        /// <summary>
        /// Splits recorded power between the two sides: member units add to left and the others add
        /// to right. Each unit's "recordFightPower" entry in passHotData is parsed as an int. A
        /// unit without the entry adds nothing, and a value that is not an integer makes int.Parse
        /// throw. For a null list both outputs stay 0.
        /// </summary>
        public static void CalcFightPower(List<FightUnitInfo> fightUnitInfos, out int left, out int right)
        {
            left = 0;
            right = 0;
            if (fightUnitInfos != null)
            {
                for (int i = 0; i < fightUnitInfos.Count; i++)
                {
                    FightUnitInfo fightUnitInfo = fightUnitInfos[i];
                    string value;
                    if (fightUnitInfo.isMember)
                    {
                        if (fightUnitInfo.heroInfo.passHotData.TryGetValue("recordFightPower", out value))
                        {
                            left += int.Parse(value);
                        }
                    }
                    else
                    {
                        if (fightUnitInfo.heroInfo.passHotData.TryGetValue("recordFightPower", out value))
                        {
                            right += int.Parse(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places both sides of a fight on two icon lists. Members map through UnitFightPlace and
        /// opponents map through GetEnemyUIIndexBytCellIndex. Any slot outside 0..5 is skipped.
        /// When the list is not null, icons that no entry addresses are not hidden and keep their
        /// earlier state; only a null list hides both sides.
        /// </summary>
        public static void SetHeroList3(List<FightUnitInfo> fightUnitInfos, ListCache<CommonIcon> leftHeros, ListCache<CommonIcon> rightHeros)
        {
            if (fightUnitInfos != null)
            {
                for (int i = 0; i < fightUnitInfos.Count; i++)
                {
                    FightUnitInfo fightUnitInfo = fightUnitInfos[i];
                    if (fightUnitInfo.isMember)
                    {
                        int uiIconIndex = UnitFightPlace.GetUIIndexByCellIndex((int)fightUnitInfo.cellIndex);
                        if (uiIconIndex >= 0 && uiIconIndex < 6)
                        {
                            leftHeros[uiIconIndex].SetSize(100, 100);
                            // The size is set even when no hero is there, so a hidden slot keeps
                            // the same layout size.
                            if (fightUnitInfo.heroInfo != null)
                            {
                                leftHeros[uiIconIndex].gameObject.SetActive(true);
                                leftHeros[uiIconIndex].Init(fightUnitInfo.heroInfo);
                                leftHeros[uiIconIndex].numLabel = fightUnitInfo.heroInfo.level.ToString();
                            }
                            else
                            {
                                leftHeros[uiIconIndex].gameObject.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        int uiIconIndex = GetEnemyUIIndexBytCellIndex(fightUnitInfo.cellIndex);
                        if (uiIconIndex >= 0 && uiIconIndex < 6)
                        {
                            rightHeros[uiIconIndex].SetSize(100, 100);
                            if (fightUnitInfo.heroInfo != null)
                            {
                                rightHeros[uiIconIndex].gameObject.SetActive(true);
                                rightHeros[uiIconIndex].Init(fightUnitInfo.heroInfo);
                                rightHeros[uiIconIndex].numLabel = fightUnitInfo.heroInfo.level.ToString();
                            }
                            else
                            {
                                rightHeros[uiIconIndex].gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
            else
            {
                leftHeros.SetUnActive();
                rightHeros.SetUnActive();
            }
        }

        /// <summary>
        /// Maps an opponent cell to an icon slot: cells below 61 give cellIndex-51, and higher
        /// cells give cellIndex-59. For example, 51 gives 0 and 52 gives 1, while 61 gives 2 and 64
        /// gives 5. Callers reject anything outside 0..5.
        /// </summary>
        public static int GetEnemyUIIndexBytCellIndex(int cellIndex)
        {
            if (cellIndex < 61)
            {
                return cellIndex - 51;
            }
            return cellIndex - 61 + 2;
        }

        /// <summary>
        /// Shows the first six heroes in list order on icons 0..5. Icons past the list's end, or
        /// with unitId not above zero, are hidden. The list must not be null, since its Count is
        /// read.
        /// </summary>
        public static void SetRobotHeroList(List<HeroInfo> heroInfo, ListCache<CommonIcon> commonIcons)
        {
            for (int i = 0; i < 6; i++)
            {
                if (i < heroInfo.Count && heroInfo[i].unitId > 0)
                {
                    commonIcons[i].gameObject.SetActive(true);
                    CommonIcon ci = commonIcons[i];
                    ci.SetSize(100, 100);
                    ci.Init(heroInfo[i]);
                    ci.numLabel = heroInfo[i].level.ToString();
                }
                else
                {
                    commonIcons[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows a line-up in two groups: icons 0..1 take the heroes with cellIndex 1..2 and icons
        /// 2.. take those with cellIndex 11..14. Each group starts filled with fresh HeroInfo
        /// objects. A slot that no hero fills, or whose hero has unitId not above zero, is hidden.
        /// </summary>
        public static void SetHeroList(List<HeroInfo> heroInfos, ListCache<CommonIcon> commonIcons)
        {
            if (heroInfos != null && heroInfos.Count > 0)
            {
                List<HeroInfo> heros = new List<HeroInfo>();
                List<HeroInfo> favHeros = new List<HeroInfo>();
                //初始化数组
                for (int i = 0; i < 2; i++)
                {
                    HeroInfo hero = new HeroInfo();
                    favHeros.Add(hero);
                }
                List<HeroInfo> commonHeros = new List<HeroInfo>();
                for (int i = 0; i < 4; i++)
                {
                    HeroInfo hero = new HeroInfo();
                    commonHeros.Add(hero);
                }
                heros.AddRange(heroInfos);
                // The heroes are sorted by cellIndex before placement. When two heroes share a
                // cell, the later one in that order overwrites the slot.
                heros.Sort(HeroSort);
                foreach (HeroInfo hero in heros)
                {
                    // Cells up to 9 map to index cellIndex-1, and only 0..1 are kept. So cell 1
                    // goes to icon 0 and cell 2 goes to icon 1, while cells 3..9 and any cell
                    // below 1 are dropped.
                    if (hero.cellIndex <= 9)
                    {
                        int i = hero.cellIndex - 1;
                        if (i >= 0 && i < favHeros.Count)
                        {
                            favHeros[i] = hero;
                        }
                    }
                    else
                    {
                        // Cells 10 and above map to index cellIndex-11, and only 0..3 are kept.
                        // For example, cell 13 goes to commonHeros[2], which is shown on icon 4;
                        // cell 10 gives -1 and is dropped.
                        int i = hero.cellIndex - 11;
                        if (i >= 0 && i < commonHeros.Count)
                        {
                            commonHeros[i] = hero;
                        }
                    }
                }
                for (int i = 0; i < 2; i++)
                {
                    if (i < favHeros.Count && favHeros[i].unitId > 0)
                    {
                        commonIcons[i].gameObject.SetActive(true);
                        CommonIcon ci = commonIcons[i];
                        ci.SetSize(100, 100);
                        ci.Init(favHeros[i]);
                        ci.numLabel = favHeros[i].level.ToString();
                    }
                    else
                    {
                        commonIcons[i].gameObject.SetActive(false);
                    }
                }

                // Runs over every icon from index 2. Icons past index 5 have no common hero and
                // are always hidden.
                for (int i = 2; i < commonIcons.Count; i++)
                {
                    if ((i - 2) < commonHeros.Count && commonHeros[i - 2].unitId > 0)
                    {
                        CommonIcon ci = commonIcons[i];
                        ci.SetSize(100, 100);
                        ci.Init(commonHeros[i - 2]);
                        ci.numLabel = commonHeros[i - 2].level.ToString();
                        commonIcons[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        commonIcons[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                commonIcons.SetUnActive();
            }
        }

        /// <summary>
        /// Sorts champion records in place by ascending FightGroup. This puts the two records of
        /// one pairing next to each other, which Add relies on when pairing. A null list is left as
        /// it is.
        /// </summary>
        public static void ListOrder(List<TopArenaChampionInfo> list)
        {
            if (list != null)
            {
                System.Comparison<TopArenaChampionInfo> sortComp = (a, b) =>
                {
                    return a.FightGroup - b.FightGroup;
                };
                list.Sort(sortComp);
            }
        }

        /// <summary>
        /// Returns the first match slot after the given time in its Monday-to-Sunday week: Saturday
        /// 14:00, Saturday 22:00, Sunday 14:00 or Sunday 22:00. It returns DateTime.MaxValue once
        /// Sunday 22:00 has passed. For example, Saturday 15:00 gives Saturday 22:00.
        /// </summary>
        public static System.DateTime GetNextMatcheTime(System.DateTime time)
        {
            int weekIndex = 0;
            // Counts days back to Monday, treating Sunday as the sixth day after it. For example,
            // Wednesday has DayOfWeek 3 and goes back 2 days.
            if (time.DayOfWeek == DayOfWeek.Sunday)
            {
                weekIndex = 6;
            }
            else
            {
                weekIndex = (int)time.DayOfWeek - 1;
            }
            DateTime monday = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0);
            monday = monday.AddDays(-weekIndex);
            // Monday plus 5 days is Saturday and plus 6 days is Sunday. The time part is taken
            // from the added hours, because monday was built at midnight.
            DateTime tan = monday.AddDays(5).AddHours(14);
            DateTime night = monday.AddDays(5).AddHours(22);
            DateTime tan2 = monday.AddDays(6).AddHours(14);
            DateTime night2 = monday.AddDays(6).AddHours(22);
            if (time < tan)
            {
                return tan;
            }
            else if (time < night)
            {
                return night;
            }
            else if (time < tan2)
            {
                return tan2;
            }
            else if (time < night2)
            {
                return night2;
            }
            return DateTime.MaxValue;
        }

        /// <summary>
        /// Compares a match time with the next slot from server time. A later match gives 0 and an
        /// earlier one gives 3. The next slot itself gives 1 while server time is more than 4 hours
        /// before it, and 2 within those 4 hours. For example, with now Saturday 11:00 and time
        /// Saturday 14:00, the cutoff is 10:00, so the result is 2.
        /// </summary>
        public static int GetMatchState(DateTime time)
        {
            DateTime now = TimeManager.GetServerLocalDateTime();
            DateTime nextTime = GetNextMatcheTime(now);
            if (time > nextTime)
            {
                return 0;
            }
            else if (time == nextTime)
            {
                DateTime endTime = time.AddHours(-4);
                if (now < endTime)
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            }
            else
            {
                return 3;
            }
        }

        /// <summary>
        /// Gives the same 4-hours-before point that GetMatchState uses as its cutoff between states
        /// 1 and 2.
        /// </summary>
        public static DateTime GetGuessTime(DateTime time)
        {
            return time.AddHours(-4);
        }

        /// <summary>
        /// Cache that CreateTestData fills and returns; it is shared by every caller until it is
        /// rebuilt.
        /// </summary>
        private static List<TopArenaChampionInfo> testData;

        /// <summary>
        /// Builds local bracket sample data and returns the cached list. It is rebuilt only when
        /// the list is null or empty, or when force is set. The same list instance is cleared and
        /// refilled, so lists returned earlier change too.
        /// </summary>
        public static List<TopArenaChampionInfo> CreateTestData(bool force = false)
        {
            if ((testData == null || testData.Count == 0) || force)
            {
                if (testData == null)
                {
                    testData = new List<TopArenaChampionInfo>();
                }
                else
                {
                    testData.Clear();
                }
                // The ids and heads arrays are read by the same index, so they must keep the same
                // length.
                uint[] ids = new uint[]
                {
                    10364,10272,10274,10263,10367,10237,10363,10361,10360,10319,10316,10297,10261,10228,10217,10214,
                };
                uint[] heads = new uint[]
                {
                    11101,11102,11103,11104,11105,11106,11107,11108,
                    11109,11110,11111,11112,11113,11114,11115,11116
                };
                uint headBorder = ProjectDefined.GetInstance().headBorderId;
                DateTime tan1 = new DateTime(2021, 2, 6, 14, 0, 0);
                DateTime night1 = new DateTime(2021, 2, 6, 22, 0, 0);
                DateTime tan2 = new DateTime(2021, 2, 7, 14, 0, 0);
                DateTime night2 = new DateTime(2021, 2, 7, 22, 0, 0);
                // First level: all 16 users with Type 16, paired into FightGroup 1..8 by i/2+1.
                // The even index of each pair gets Win 1.
                for (int i = 0; i < ids.Length; i++)
                {
                    testData.Add(new TopArenaChampionInfo()
                    {
                        Time = tan1,
                        UserId = ids[i],
                        HeadImgId = heads[i],
                        HeadBorderId = headBorder,
                        Type = 16,
                        IsFail = 0,
                        Win = (i + 1) % 2 == 1 ? 1 : 0,
                        FightGroup = i / 2 + 1,
                    }
                    );
                }
                // Next level: the 8 even-index users with Type 16 wins get Type 8, FightGroup
                // 11..14 from i/4+1+10. Win is 1 when i%4==0.
                for (int i = 0; i < ids.Length; i++)
                {
                    if (i % 2 == 0)
                    {
                        testData.Add(new TopArenaChampionInfo()
                        {
                            Time = night1,
                            UserId = ids[i],
                            HeadImgId = heads[i],
                            HeadBorderId = headBorder,
                            Type = 8,
                            IsFail = 0,
                            Win = (i + 1) % 4 == 1 ? 1 : 0,
                            FightGroup = i / 4 + 1 + 10,
                        }
                        );
                    }
                }
                // Indexes 0, 4, 8 and 12 with Type 4 and IsFail 0, grouped 21..22. Win is 1 for
                // i%8==0, that is 0 and 8.
                for (int i = 0; i < ids.Length; i++)
                {
                    if (i % 4 == 0)
                    {
                        testData.Add(new TopArenaChampionInfo()
                        {
                            Time = tan2,
                            UserId = ids[i],
                            HeadImgId = heads[i],
                            HeadBorderId = headBorder,
                            Type = 4,
                            IsFail = 0,
                            Win = (i + 1) % 8 == 1 ? 1 : 0,
                            FightGroup = i / 8 + 1 + 20,
                        }
                        );
                    }
                }

                // Indexes 2, 6, 10 and 14, which lost at the Type 8 level, go to the IsFail 1 side
                // with Type 8, grouped 31..32. Win is 1 for 2 and 10.
                for (int i = 0; i < ids.Length; i++)
                {
                    if (i % 4 == 2)
                    {
                        testData.Add(new TopArenaChampionInfo()
                        {
                            Time = tan2,
                            UserId = ids[i],
                            HeadImgId = heads[i],
                            HeadBorderId = headBorder,
                            Type = 8,
                            IsFail = 1,
                            Win = i % 8 == 2 ? 1 : 0,
                            FightGroup = i / 8 + 1 + 30,
                        }
                        );
                    }
                }

                // Fixed final pairings follow, two records per FightGroup 41..44, each with one
                // Win 1 and one Win 0.
                testData.Add(new TopArenaChampionInfo()
                {
                    Time = night2,
                    UserId = ids[2],
                    HeadImgId = heads[2],
                    HeadBorderId = headBorder,
                    Type = 8,
                    IsFail = 2,
                    Win = 1,
                    FightGroup = 41,
                }
                        );
                testData.Add(new TopArenaChampionInfo()
                {
                    Time = night2,
                    UserId = ids[10],
                    HeadImgId = heads[10],
                    HeadBorderId = headBorder,
                    Type = 8,
                    IsFail = 2,
                    Win = 0,
                    FightGroup = 41,
                }
                        );

                testData.Add(new TopArenaChampionInfo()
                {
                    Time = night2,
                    UserId = ids[6],
                    HeadImgId = heads[6],
                    HeadBorderId = headBorder,
                    Type = 8,
                    IsFail = 3,
                    Win = 1,
                    FightGroup = 42,
                }
                        );
                testData.Add(new TopArenaChampionInfo()
                {
                    Time = night2,
                    UserId = ids[14],
                    HeadImgId = heads[14],
                    HeadBorderId = headBorder,
                    Type = 8,
                    IsFail = 3,
                    Win = 0,
                    FightGroup = 42,
                }
                        );
                testData.Add(new TopArenaChampionInfo()
                {
                    Time = night2,
                    UserId = ids[4],
                    HeadImgId = heads[4],
                    HeadBorderId = headBorder,
                    Type = 4,
                    IsFail = 1,
                    Win = 1,
                    FightGroup = 43,
                }
                        );
                testData.Add(new TopArenaChampionInfo()
                {
                    Time = night2,
                    UserId = ids[12],
                    HeadImgId = heads[12],
                    HeadBorderId = headBorder,
                    Type = 4,
                    IsFail = 1,
                    Win = 0,
                    FightGroup = 43,
                }
                        );
                testData.Add(new TopArenaChampionInfo()
                {
                    Time = night2,
                    UserId = ids[0],
                    HeadImgId = heads[0],
                    HeadBorderId = headBorder,
                    Type = 2,
                    IsFail = 0,
                    Win = 1,
                    FightGroup = 44,
                }
                        );
                testData.Add(new TopArenaChampionInfo()
                {
                    Time = night2,
                    UserId = ids[8],
                    HeadImgId = heads[8],
                    HeadBorderId = headBorder,
                    Type = 2,
                    IsFail = 0,
                    Win = 0,
                    FightGroup = 44,
                }
                        );
                // Logs every record as user id, win and group for inspection in the console.
                for (int i = 0; i < testData.Count; i++)
                {
                    Debug.LogWarning(string.Format(" {0},{1},{2}", testData[i].UserId, testData[i].Win, testData[i].FightGroup));
                }
            }
            return testData;
        }

        /// <summary>
        /// Turns champion records into paired groups in a fixed order of (IsFail, Type) filters.
        /// Each matching pair becomes one group, so the result order follows these calls until
        /// ChampGroupSort is applied. Returns null for a null or empty list.
        /// </summary>
        public static List<TopArenaChampionGroupInfo> GetGroup(List<TopArenaChampionInfo> list)
        {
            if (list != null && list.Count > 0)
            {
                List<TopArenaChampionGroupInfo> result = new List<TopArenaChampionGroupInfo>();
                Add(result, list, 0, 2);
                Add(result, list, 1, 4);
                Add(result, list, 2, 8);
                Add(result, list, 3, 8);
                Add(result, list, 0, 4);
                Add(result, list, 0, 8);
                Add(result, list, 1, 8);
                Add(result, list, 0, 16);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Selects records with the given IsFail and Type, keeping list order. It pairs them two at
        /// a time, entry i with entry i+1. The group takes Type, group, time, Event and RecordIds
        /// from the first entry of each pair, so the input must hold opponents next to each other.
        /// </summary>
        private static void Add(List<TopArenaChampionGroupInfo> result, List<TopArenaChampionInfo> list, int isfail, int type)
        {
            if (list != null && list.Count > 0)
            {
                List<TopArenaChampionInfo> infos = list.FindAll((info) =>
                {
                    return info.IsFail == isfail && info.Type == type;
                }
                );
                for (int i = 0; i < infos.Count; i += 2)
                {
                    TopArenaChampionGroupInfo itemInfo = new TopArenaChampionGroupInfo()
                    {
                        Type = infos[i].Type,
                        IsFail = infos[i].IsFail,
                        FightGroup = infos[i].FightGroup,
                        Time = infos[i].Time,
                        first = infos[i],
                        second = infos[i + 1],
                        Event = infos[i].Event,
                        RecordIds = infos[i].RecordIds,
                    };
                    result.Add(itemInfo);
                }
            }
        }

        /// <summary>
        /// Sorts groups in place: later Time comes first, using the whole-second difference cast to
        /// int. Within equal times, a group containing the current role is put first, and the rest
        /// are ordered by ascending Type.
        /// </summary>
        public static void ChampGroupSort(List<TopArenaChampionGroupInfo> list)
        {
            if (list != null)
            {
                System.Comparison<TopArenaChampionGroupInfo> sortComp = (a, b) =>
                {
                    int timeSort = (int)(b.Time - a.Time).TotalSeconds;
                    if (timeSort == 0)
                    {
                        // Checking a before b means that when both groups contain the role, a is
                        // still put first.
                        if(a.first.UserId == UserManager.roleId || a.second.UserId==UserManager.roleId)
                        {
                            return -1;
                        }
                        if (b.first.UserId == UserManager.roleId || b.second.UserId == UserManager.roleId)
                        {
                            return 1;
                        }
                        return a.Type - b.Type;
                    }
                    else
                    {
                        return timeSort;                        
                    }
                };
                list.Sort(sortComp);
            }
        }

        /// <summary>
        /// Clears any earlier "Pet" entry on all heroes, then writes the pet's uid as a string into
        /// each hero's passHotData. With a null pet or an empty list, only the clearing happens.
        /// </summary>
        public static void AddPetParm(List<HeroInfo> heroInfos ,HeroInfo pet)
        {
            RemovePetParm(heroInfos);
            if(heroInfos!=null && heroInfos.Count > 0 && pet != null)
            {
                for (int i = 0; i < heroInfos.Count; i++)
                {
                    string uid = pet.uid.ToString();
                    heroInfos[i].passHotData["Pet"] = uid;
                }
            }
        }

        /// <summary>
        /// Removes the "Pet" key from each non-null hero's passHotData; null entries are skipped.
        /// </summary>
        public static void RemovePetParm(List<HeroInfo> heroInfos)
        {
            if (heroInfos != null && heroInfos.Count > 0)
            {
                for (int i = 0; i < heroInfos.Count; i++)
                {
                    HeroInfo heroInfo = heroInfos[i];
                    if(heroInfo != null)
                    {
                        if (heroInfo.passHotData.ContainsKey("Pet"))
                        {
                            heroInfo.passHotData.Remove("Pet");
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Sums fightPower over the non-null heroes, with the pet's uid set on them in passHotData
        /// during the read. The entry is removed afterwards, so the heroes end without a "Pet" key.
        /// heroInfos must not be null, because its Count is read directly.
        /// </summary>
        public static int GetSelfFightPower(List<HeroInfo> heroInfos, HeroInfo pet)
        {
            int result = 0;
            AddPetParm(heroInfos, pet);
            for(int i=0;i< heroInfos.Count; i++)
            {
                if(heroInfos[i] != null)
                {
                    result += heroInfos[i].fightPower;
                }                
            }
            RemovePetParm(heroInfos);
            return result;
        }

        private static uint GetOhterFightPower(List<HeroInfo> heroInfos)
        {
            return 0;
        }

        /// <summary>
        /// Midnight of the Monday that starts the week, with Sunday counted as the week's last day.
        /// For example, Sunday goes back 6 days and Thursday goes back 3.
        /// </summary>
        public static DateTime GetMonday(this DateTime time)
        {
            time = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0);
            return time.DayOfWeek==DayOfWeek.Sunday? time.AddDays(-6): time.AddDays(-(int)time.DayOfWeek + 1);
        }

        /// <summary>
        /// Day of the same Monday-based week. Sunday is mapped to index 7, so it falls 6 days after
        /// Monday rather than before it.
        /// </summary>
        public static DateTime GetDayOfWeek(this DateTime time,System.DayOfWeek dayOfWeek)
        {
            DateTime monday = GetMonday(time);
            int index = dayOfWeek == DayOfWeek.Sunday ? 7 : (int)dayOfWeek;
            return monday.AddDays(index - 1);
        }

        /// <summary>
        /// Midnight of the same or following Sunday. For example, Thursday (4) moves forward 7-4=3
        /// days, and Sunday stays on itself.
        /// </summary>
        public static DateTime GetSunday(this DateTime time)
        {         
            time = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0);
            DateTime sunday = time;
            if (time.DayOfWeek != DayOfWeek.Sunday)
            {
                sunday = time.AddDays(7 - (int)time.DayOfWeek);
            }            
            return sunday;
        }

        /// <summary>
        /// Returns the configured support amount at index i. An index past the end falls back to
        /// the first amount. An empty configuration logs an error and returns 0.
        /// </summary>
        public static int GetSupportNumByIndex(int i)
        {
            int[] coinsBet = HotProjectDefined.topArena_coinsBet;
            if (coinsBet.Length == 0)
            {
                Debug.LogError("project.xml表巅峰竞技场支持档位节点topArena.coinsBet为空");
                return 0;
            }
            if (i >= coinsBet.Length)
            {
                i = 0;
            }
            return coinsBet[i];
        }

        /// <summary>
        /// Formats a time as date only (type 1), as date with seconds (type 2), or as date with
        /// hours and minutes for any other value.
        /// </summary>
        public static string ToStr(this DateTime time, int type = 0)
        {
            //type 1 年月日时间格式 2 年月日时分秒 其他年月日时分
            switch (type)
            {
                case 1:
                    return time.ToString("yyyy.MM.dd");
                case 2:
                    return time.ToString("yyyy.MM.dd HH:mm:ss");
                default:
                    return time.ToString("yyyy.MM.dd HH:mm");
            }
        }
    }
}
