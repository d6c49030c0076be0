/*
 * Lets the player pick a wish hero for an activity from a scroll list filtered by camp tab. Init
 * takes a SelectHeroInfo carrying the group, the current hero id, the activity and a callback.
 * RefreshUI asks SelectHeroData for the chosen camp's definitions and wraps each one in a loop
 * info under the "def" key, which SelectHeroItem reads, preselecting the current hero. Changing
 * tabs rebuilds the list. Confirm checks that the activity is still open, that a hero is selected
 * and that it differs from the current one, then passes the chosen subId to the callback and hides
 * the module.
 */
using System.Collections.Generic;
using Qingame;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.Defined.Hotfix;
using Dalnoro.App.Activity;
using Dalnoro.App.Item;

namespace Dalnoro.Module
{
    class ActivitySelectHeroPanel : IGameHotFixPanelInterface
    {
        private TabBar _tab;

        private GameObject _cancelBtn;

        private GameObject _sureBtn;

        private HotfixCurrencyLoopScrollView _sv;
        private SelectHeroData _data;

        SelectHeroInfo _selectHeroInfo;
        public override void Awake()
        {
            _tab = transform.Find("CampTabBar").AddComponent<TabBar>();
            _tab.Initialize(0);

            _cancelBtn = transform.Find("CanCelBtn").gameObject;
            _sureBtn = transform.Find("ConfirmBtn").gameObject;

            _data = new SelectHeroData(); 

            _sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.ConfigScrollView(transform.GetComponent<PrefabMount>().GetGameObject("SelectHeroItem"), ArrangeDirection.VERTICAL, 107, 110, 0, 8, false);
            _sv.immediatelyNum = 5;
            _sv.isImmediately = true;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // An argument that is not a SelectHeroInfo, null included, keeps the previously stored
            // info, so a resume without an argument still has data.
            if (obj != null && obj is SelectHeroInfo)
            {
                _selectHeroInfo = obj as SelectHeroInfo;
            }

            if (_selectHeroInfo == null || _selectHeroInfo.activityInfo == null)
            {
                return;
            }

            // Starts at camp index 0, which SelectHeroData treats as every camp.
            RefreshUI(0);
        }

        private void RefreshUI(int index)
        {
            var list = _data.SelectIndex(index, _selectHeroInfo.group, _selectHeroInfo.activityInfo.id);
            var infos = new List<HotfixCurrencyLoopBaseInfo>();
            // Remains -1 and is passed on as such when the current hero is not in this camp's
            // list.
            int selectIndex = -1;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["def"] = list[i];
                    // Matching is on subId, the same field checked on confirm and sent to the
                    // callback.
                    if (_selectHeroInfo.currentHeroId == list[i].subId)
                    {
                        selectIndex = i;
                    }

                    infos.Add(info);
                }
            }
            _sv.Init(infos, selectIndex, false);
        }

        public override void OnClose(GameObject button = null)
        {
            // The module name is the instance name without the "(Clone)" suffix that Unity's
            // Instantiate adds.
            UIManager.HideModule(gameObject.name.Replace("(Clone)", string.Empty));
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            _tab.OnSelectChanged -= OnSelectChanged;

            UIEventListener.Get(_cancelBtn).onClick -= OnClose;
            UIEventListener.Get(_sureBtn).onClick -= OnSureClick;
            _sv.OnItemSelectEvent -= OnItemSelectEvent;
        }

        public override void OnEnable()
        {
            _tab.OnSelectChanged += OnSelectChanged;

            UIEventListener.Get(_cancelBtn).onClick += OnClose;
            UIEventListener.Get(_sureBtn).onClick += OnSureClick;
            _sv.OnItemSelectEvent += OnItemSelectEvent;
        }

        private void OnItemSelectEvent(GameObject go, bool isflag)
        {
        }

        private void OnSureClick(GameObject go)
        {
            if (_selectHeroInfo.activityInfo == null)
            {
                return;
            }

            if (ActivityManager.GetActivityOpenState(_selectHeroInfo.activityInfo) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已过期"));
                return;
            }

            if (_sv.selectInfo == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请选择心愿英雄"));
                return;
            }

            // Reads back the "def" entry that RefreshUI stored for each row.
            var def = _sv.selectInfo.hotfixExtendedDict["def"] as ActivityGhostGachaGroupDefintion;
            // Re-choosing the hero already set shows a tip instead of calling back.
            if (def.subId == _selectHeroInfo.currentHeroId)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("心愿英雄选择重复"));
                return;
            }

            _selectHeroInfo.act(def.subId);
            OnClose();
        }

        private void OnSelectChanged(int index)
        {
            RefreshUI(index);
        }

        public override void Start()
        {
        }
    }

    /// <summary>
    /// Input handed to ActivitySelectHeroPanel.Init. act receives the chosen subId on confirm,
    /// group and activityInfo.id select the definitions, and currentHeroId marks the preselected
    /// row.
    /// </summary>
    class SelectHeroInfo
    {
        public System.Action<uint> act;
        public uint group;
        public uint currentHeroId;
        public ActivityInfo activityInfo;
    }
}
