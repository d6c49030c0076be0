/*
 * Replaces several RecyclingCenterPanel methods; each one calls the panel's own method and adds
 * behaviour around it. OnEnable and OnDisable keep the open panel in the static _panel and add or
 * remove a LockFormationUtil.OnBack handler that refreshes its hero select list. The break and
 * quick buttons are blocked while IsReqBreak reads true. Before breaking, the break button asks
 * for confirmation if any selected hero sits in a homeworld room. The rebirth callback stores an
 * item-return popup on the panel and clears IsReqBreak, and the three list getters filter and sort
 * HeroManager's heroes.
 */
using Dalnoro.Defined;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(RecyclingCenterPanel))]
    //回收中心
    public class HotRecyclingCenterPanel
    {
        /// <summary>
        /// Static so the static OnBack handler can reach the panel; it is set in OnEnable and reset
        /// to null in OnDisable, so it holds at most one panel.
        /// </summary>
        static RecyclingCenterPanel _panel = null;

        [ReplaceFunction]
        static void Awake(RecyclingCenterPanel source)
        {
            source.Awake();

            // Runs after the original Awake, so the false value is the one that remains; the
            // BasePanel type argument makes the private field lookup use that base class.
            ClassPrivateTool.SetPrivateField(source, "_isOpenTweenScale", false, typeof(BasePanel));
        }

        [ReplaceFunction]
        static void OnEnable(RecyclingCenterPanel source)
        {
            source.OnEnable();

            // Paired with the removal in OnDisable, so opening the panel again does not stack a
            // second handler.
            LockFormationUtil.OnBack += OnLockFormationBack;

            _panel = source;
        }

        [ReplaceFunction]
        static void OnDisable(RecyclingCenterPanel source)
        {
            source.OnDisable();

            // Clears the throttle so a pending request cannot block the buttons the next time the
            // panel opens.
            IsReqBreak = false;

            LockFormationUtil.OnBack -= OnLockFormationBack;
            _panel = null;
        }


        /// <summary>
        /// Refreshes the panel's private _list only while the panel object and the list are both
        /// active; any exception, such as one from a null _list, is caught and the refresh is
        /// skipped.
        /// </summary>
        static void OnLockFormationBack()
        {
            if (_panel != null && _panel.gameObject!=null && _panel.gameObject.activeSelf)
            {
                try
                {
                    GuildCampHeroSelectList _list = ClassPrivateTool.GetPrivateField(_panel, "_list") as GuildCampHeroSelectList;
                    if (_list.gameObject.activeSelf)
                    {
                        _list.UpdateAllItem();
                    }
                }
                catch { }
            }
        }

        private static float _reqTime = 0;
        private static bool _isReqBreak = false;

        /// <summary>
        /// A throttle flag that expires: setting it true stamps Time.time, and the getter reports
        /// false once more than 1.1 s have passed. If it is set at 10.0, a read at 10.5 gives true
        /// and a read at 11.2 gives false, while _isReqBreak itself stays true. Setting it false
        /// leaves _reqTime unchanged.
        /// </summary>
        public static bool IsReqBreak
        {
            set
            {
                _isReqBreak = value;
                if (_isReqBreak)
                {
                    _reqTime = UnityEngine.Time.time;
                }
            }
            get
            {
                if (UnityEngine.Time.time - _reqTime > 1.1f)
                {
                    return false;
                }
                return _isReqBreak;
            }
        }


        /// <summary>
        /// Shared scratch list, cleared at the start of each click and again once the names are
        /// joined.
        /// </summary>
        private static List<HeroInfo> showTemp = new List<HeroInfo>();

        [ReplaceFunction]
        static void OnBreakButtonClick(RecyclingCenterPanel source, UnityEngine.GameObject go)
        {
            HomeworldInfo info = HomeworldManager.GetSelfInfo();
            showTemp.Clear();

            if (HotRecyclingCenterPanel.IsReqBreak == true)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("操作过于频繁"), 1);
                return;
            }

            // Collects the selected heroes whose uid is a key of the homeworld's _HeroRoomDic.
            foreach (HeroInfo h in (List<HeroInfo>)ClassPrivateTool.GetPrivateField(source, "_leftHeroList"))
            {
                if (info._HeroRoomDic.ContainsKey(h.uid))
                {
                    showTemp.Add(h);
                }
                
            }
            if (showTemp.Count > 0)
            {
                string strName = " ";
                // Puts spaces around each name: heroes A and B give " A B ".
                for (int i = 0; i < showTemp.Count; i++)
                {
                    strName = strName + showTemp[i].name + " ";
                }

                showTemp.Clear();

                // On confirm the original break runs; the return below stops it from also running
                // without confirmation.
                UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("英雄{0}在庭院小宅中,是否要继续分解?"), strName), (p) =>
                {
                    source.OnBreakButtonClick(go);


                }, null, null, null, null, null, null);
                return;
            }


            source.OnBreakButtonClick(go);
        }

        [ReplaceFunction]
        static void OnQuickButtonClick(RecyclingCenterPanel source, UnityEngine.GameObject go)
        {
            if (HotRecyclingCenterPanel.IsReqBreak == true)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("操作过于频繁"), 1);
                return;
            }

            source.OnQuickButtonClick(go);
        }

        [ReplaceFunction]
        static void OnHeroRebirthCallback(RecyclingCenterPanel source, List<HeroInfo> obj)
        {
            source.OnHeroRebirthCallback(obj);

            List<ItemGetInfo> itemList = PropertyManager.GetAllList();
            System.Action OnItemReturn = () =>
            {
                UIManager.ShowModule("ItemGetPanel", new object[] { LangDefined.GetText("回收返还"), itemList, (byte)1 });
            };

            // Overwrites the panel's private OnItemReturn with an action that opens ItemGetPanel
            // with the recycling-return title, this item list and the byte 1.
            ClassPrivateTool.SetPrivateField(source, "OnItemReturn", OnItemReturn);


            // Clears the throttle as soon as the rebirth callback runs, so the next break is
            // allowed at once.
            IsReqBreak = false;
        }
        [ReplaceFunction]
        static System.Collections.Generic.List<Dalnoro.App.Property.HeroInfo> GetRecyclingHeroList(Dalnoro.Module.RecyclingCenterPanel source)
        {
            List<HeroInfo> heroes = HeroManager.GetList().FindAll((HeroInfo p) =>
            {
                return HotfixCanRecycling(p);
            });
            heroes.Sort(RecyclingCenterSort1);
            return heroes;

        }

        [ReplaceFunction]
        static System.Collections.Generic.List<Dalnoro.App.Property.HeroInfo> GetResetHeroLsit(Dalnoro.Module.RecyclingCenterPanel source)
        {
            List<HeroInfo> heroes = HeroManager.GetList().FindAll((HeroInfo p) =>
            {
                return HitfixCanReset(p);
            });
            heroes.Sort(RecyclingCenterSort1);
            return heroes;
        }

        [ReplaceFunction]
        static System.Collections.Generic.List<Dalnoro.App.Property.HeroInfo> GetFallbackHeroLsit(Dalnoro.Module.RecyclingCenterPanel source)
        {
            List<HeroInfo> heroes = HeroManager.GetList().FindAll((HeroInfo p) =>
            {
                return HitfixCanFallback(p);
            });
            heroes.Sort(RecyclingCenterSort2);
            return heroes;
        }

        /// <summary>
        /// Negating SortRarityDown reverses its rarity order; ties fall through to SortLevelUp and
        /// then SortUnitIdUp, and the first non-zero result decides.
        /// </summary>
        static int RecyclingCenterSort1(HeroInfo f, HeroInfo s)
        {
            int v = -UnitSortUtil.SortRarityDown(f, s);
            if (v == 0)
                v = UnitSortUtil.SortLevelUp(f, s);
            if (v == 0)
                v = UnitSortUtil.SortUnitIdUp(f, s);
            return v;
        }

        /// <summary>
        /// Used for the fallback list: rank comes first, then the same level and unit id tie breaks
        /// as RecyclingCenterSort1.
        /// </summary>
        static int RecyclingCenterSort2(HeroInfo f, HeroInfo s)
        {
            int v = UnitSortUtil.SortRankUp(f, s);
            if (v == 0)
                v = UnitSortUtil.SortLevelUp(f, s);
            if (v == 0)
                v = UnitSortUtil.SortUnitIdUp(f, s);

            return v;
        }

        static bool HitfixCanReset(HeroInfo info)
        {
            bool canReset = false;
            // Level must be strictly above heroRebirthLevelLimit: with a limit of 1, a level 1
            // hero is left out and a level 2 hero is kept.
            if (info.isActive && info.level > ProjectDefined.GetInstance().heroRebirthLevelLimit)
            {
                canReset = true;
            }
            return canReset;
        }

        static bool HitfixCanFallback(HeroInfo info)
        {
            bool canFallback = false;
            // Both rank bounds are inclusive, and inactive heroes never qualify.
            if (info.isActive && (info.rank >= ProjectDefined.GetInstance().heroFallbackRankMinLimit && info.rank <= ProjectDefined.GetInstance().heroFallbackRankMaxLimit))
            {
                canFallback = true;
            }
            return canFallback;
        }

        static bool HotfixCanRecycling(HeroInfo info)
        {
            return RecyclingCenterDefined.GetInstance().RankIsDecomposable((int)info.rank);
        }

    }
}
