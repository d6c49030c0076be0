/*
 * Lists the player's heroes so one can be assigned to a room. Awake builds the camp tab bar and a
 * looping scroll view sized from the grid's cells and filled from the "HomeworldSelectHeroItem"
 * prefab. Init stores the room index in the static CurRoomIndex, which rows and the sort read,
 * then RefreshUI filters heroes by tab, sorts them and wraps each under the "Info" key that
 * HomeworldSelectHeroItem.Init reads. While enabled, the panel refreshes on tab changes and hides
 * itself when HomeworldManager raises OnSetHeroBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Hotfix;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class HomeworldSelectHeroPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Cleared and rebuilt on every RefreshUI.
        /// </summary>
        public List<HeroInfo> herosTemp = new List<HeroInfo>();
        TabBar _tab;
        GameObject _cancelBtn;
        GameObject _sureBtn;
        HotfixCurrencyLoopScrollView _sv;
        HomeworldSelectHeroData _data;
        HomeworldSelectHeroInfo _selectHeroInfo;
        UIGrid _gird;
        /// <summary>
        /// Static, so rows read it without a reference to the panel; it keeps its last value when
        /// Init gets no object[].
        /// </summary>
        public static int CurRoomIndex;

        public override void Awake()
        {
            maskClickClose = false;
            _tab = transform.Find("CampTabBar").AddComponent<TabBar>();
            _tab.Initialize(0);
            _cancelBtn = transform.Find("CanCelBtn").gameObject;
            _sureBtn = transform.Find("ConfirmBtn").gameObject;
            _data = new HomeworldSelectHeroData();
            _gird = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            // Cell width, height and items per line come from the UIGrid so the scroll view
            // matches the grid's layout.
            _sv.ConfigScrollView(transform.GetComponent<PrefabMount>().GetGameObject("HomeworldSelectHeroItem"), ArrangeDirection.Horizontal, _gird.cellWidth, _gird.cellHeight, 0f, _gird.maxPerLine, false);
            _sv.immediatelyNum = 5;
            _sv.isImmediately = true;
            // Starts on tab 0, which shows every camp.
            _tab.SelectIndex = 0;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj is object[])
            {
                // Only the first array element is read; other argument types leave CurRoomIndex
                // unchanged.
                CurRoomIndex = Convert.ToInt32((obj as object[])[0]);
            }
            RefreshUI();
        }

        public void RefreshUI()
        {
            herosTemp.Clear();
            foreach (var item in HeroManager.GetList())
            {
                // Tab 0 shows all heroes; any other tab index is matched against the camp value,
                // so tab 2 shows camp 2.
                if (_tab.SelectIndex == 0 || item.definition.camp == _tab.SelectIndex )
                {
                    herosTemp.Add(item);
                }
            }
            herosTemp.Sort(heroSort);
            List<HotfixCurrencyLoopBaseInfo> _lists = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < herosTemp.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                // Each entry gets its own dictionary; the "Info" key must match the one
                // HomeworldSelectHeroItem.Init looks up.
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["Info"] = herosTemp[i];
                _lists.Add(info);
            }
            _sv.Init(_lists);
        }

        /// <summary>
        /// Heroes in any room come first, and among them those in CurRoomIndex; other ties go to
        /// UnitSortUtil. With CurRoomIndex 2, hero A in room 1, B in room 2 and C in none, the
        /// order is B, A, C.
        /// </summary>
        public int heroSort(HeroInfo left, HeroInfo right)
        {
            var selfInfo = HomeworldManager.GetSelfInfo();
            // _HeroRoomDic is keyed by hero uid and maps to the room holding that hero.
            var leftInRoom = selfInfo._HeroRoomDic.ContainsKey(left.uid);
            var rightInRoom = selfInfo._HeroRoomDic.ContainsKey(right.uid);
            if (leftInRoom && !rightInRoom)
            {
                return -1;
            }
            else if (!leftInRoom && rightInRoom)
            {
                return 1;
            }
            else                                            //都在或者都不在
            {
                if (rightInRoom && leftInRoom)
                {
                    // A hero in the current room comes first only against a hero outside it, so the
                    // order stays consistent.
                    if (selfInfo._HeroRoomDic[left.uid].idx == CurRoomIndex && selfInfo._HeroRoomDic[right.uid].idx != CurRoomIndex)
                    {
                        return -1;
                    }
                    if (selfInfo._HeroRoomDic[right.uid].idx == CurRoomIndex && selfInfo._HeroRoomDic[left.uid].idx != CurRoomIndex)
                    {
                        return 1;
                    }
                }
                // Both out of a room, or both in rooms with neither or both in the current one.
                return UnitSortUtil.HeroSort_Rank_Lv_Camp_Id_Uid(left, right);
            }
        }

        public override void OnClose(GameObject button = null)
        {

        }
        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Mirrors OnEnable so handlers are not added twice across reopenings.
        /// </summary>
        public override void OnDisable()
        {
            HomeworldManager.OnSetHeroBack -= OnSetHeroBack;
            _tab.OnSelectChanged -= OnTabSelectChanged;
        }

        private void OnTabSelectChanged(int obj)
        {
            RefreshUI();
        }

        public override void OnEnable()
        {
            HomeworldManager.OnSetHeroBack += OnSetHeroBack;
            _tab.OnSelectChanged += OnTabSelectChanged;
        }

        public void OnSetHeroBack()
        {
            // Unity appends "(Clone)" to instantiated objects; stripping it gives the module name
            // UIManager expects.
            UIManager.HideModule(gameObject.name.Replace("(Clone)", string.Empty), true);
        }
    }
}
