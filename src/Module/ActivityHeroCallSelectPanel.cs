/*
 * Dialog for choosing one wish among the ghost gacha group definitions of an activity group. Init
 * takes an ActivityHeroCallSelectInfo, builds one loop-scroll entry per definition stored under
 * "def", and preselects the entry whose subId equals currentSubId. OnEnable and OnDisable attach
 * and detach the button and selection handlers as a pair. On confirm, the choice is checked
 * against the activity's open state, an empty selection and an unchanged choice. Only then does
 * onCallBack receive the new subId and the panel hide.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Defined.Hotfix;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityHeroCallSelectPanel : IGameHotFixPanelInterface
    {
        private GameObject _cancelBtn;
        private GameObject _sureBtn;

        private HotfixCurrencyLoopScrollView _sv;

        /// <summary>
        /// Kept between Init calls, so an Init with null or another type reuses the previous info.
        /// </summary>
        private ActivityHeroCallSelectInfo _selectHeroInfo;
        public override void Awake()
        {
            _cancelBtn = this.transform.Find("CanCelBtn").gameObject;
            _sureBtn = this.transform.Find("ConfirmBtn").gameObject;
            _sv = this.transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.ConfigScrollView(this.transform.GetComponent<PrefabMount>().GetGameObject("ActivityHeroCallSelectItem"), ArrangeDirection.TopLeft, 107, 110, 0, 8, false);
            _sv.immediatelyNum = 5;
            _sv.isImmediately = true;

        }
        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj != null && obj is ActivityHeroCallSelectInfo)
            {
                _selectHeroInfo = obj as ActivityHeroCallSelectInfo;
            }
            // Without an info or its activityInfo, the list is not rebuilt.
            if (_selectHeroInfo == null || _selectHeroInfo.activityInfo == null)
            {
                return;
            }
            RefreshUI();
        }
        private void RefreshUI()
        {
            List<ActivityGhostGachaGroupDefintion> ghostObjs = HotfixActivityDefined.GetActivityGhostGroupDefintion(_selectHeroInfo.activityInfo.id, _selectHeroInfo.group);
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            // Stays -1 when no definition matches currentSubId. Example: subIds 11, 12, 13 with
            // currentSubId 12 give pos 1.
            int pos = -1;
            if (ghostObjs != null && ghostObjs.Count > 0)
            {
                for(int i=0;i< ghostObjs.Count;i++)
                {
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new System.Collections.Generic.Dictionary<string, object>();
                    // The "def" key must match the key read by ActivityHeroCallSelectItem.Init and
                    // by OnSureClick.
                    info.hotfixExtendedDict["def"] = ghostObjs[i];
                    if (_selectHeroInfo.currentSubId == ghostObjs[i].subId)
                    {
                        pos = i;
                    }
                    infos.Add(info);

                }
            }
            // When no definitions are found, an empty list is passed.
            _sv.Init(infos, pos);
        }


        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Removing exactly what OnEnable added keeps the handlers from stacking over repeated
            // enable cycles.
            UIEventListener.Get(_cancelBtn).onClick -= OnCancelClick;
            UIEventListener.Get(_sureBtn).onClick -= OnSureClick;
            _sv.OnItemSelectEvent -= OnItemSelectEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_cancelBtn).onClick += OnCancelClick;
            UIEventListener.Get(_sureBtn).onClick += OnSureClick;
          
            _sv.OnItemSelectEvent += OnItemSelectEvent;
        }

        private void OnCancelClick(GameObject go)
        {
            UIManager.HideModule(HotfixUIModuleName.ActivityHeroCallSelectPanel);
        }
        private void OnItemSelectEvent(GameObject go,bool isflag)
        {
        }
        private void OnSureClick(GameObject go)
        {
            if (_selectHeroInfo.activityInfo == null)
            {
                return;
            }
            // When the activity is no longer open, a tip is shown and the dialog stays up.
            if (ActivityManager.GetActivityOpenState(_selectHeroInfo.activityInfo) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已过期"));
                return;
            }
            if (_sv.selectInfo == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请选择心愿"));
                return;
            }

            ActivityGhostGachaGroupDefintion def = _sv.selectInfo.hotfixExtendedDict["def"] as ActivityGhostGachaGroupDefintion;
            // Confirming the current wish triggers no callback and leaves the dialog open.
            if (def.subId == _selectHeroInfo.currentSubId)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("心愿选择未改变"));
                return;
            }
            // The callback runs before the panel is hidden.
            if (_selectHeroInfo.onCallBack != null)
            {
                _selectHeroInfo.onCallBack(def.subId);
            }
            UIManager.HideModule(HotfixUIModuleName.ActivityHeroCallSelectPanel);
        }

        public override void Start() { }
        public override void OnClose(GameObject button = null) { }


    }

    /// <summary>
    /// Input for the dialog. activityInfo.id and group select the definitions, currentSubId marks
    /// the existing wish, and onCallBack receives the newly chosen subId.
    /// </summary>
    public class ActivityHeroCallSelectInfo
    {
        public Action<uint> onCallBack;
        public uint group;
        public uint currentSubId;
        public ActivityInfo activityInfo;
    }
}
