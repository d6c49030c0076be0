/*
 * Shows the gear room apply list. Awake configures a looping vertical scroll view with the
 * GearApplyItem prefab. Init draws the cached GearManager.applyList, or requests it and waits when
 * it is missing or flagged as changed. The GearManager events subscribed in OnEnable redraw the
 * list when it arrives or when an application is handled. They also close the panel when the room
 * fills or the level ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GearApplyPanel : IGameHotFixPanelInterface
    {
        private UILabel _noLabel;
        private HotfixCurrencyLoopScrollView _svList;
        private PrefabMount _mount;

        public override void Awake() {
            maskClickClose = false;
            _mount = transform.GetComponent<PrefabMount>();

            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
            _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();

            // The GearApplyItem prefab from the PrefabMount is the row template for every
            // applicant.
            _svList.ConfigScrollView(_mount.GetGameObject("GearApplyItem"), ArrangeDirection.Vertical, 120, 120);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // When a request is sent, the empty-list label stays hidden and nothing is drawn. The
            // list is drawn later from OnGetApplyList.
            if (GearManager.applyList == null || GearManager.applyChange == true)
            {
                GearManager.ReqGetApplyList();
                _noLabel.gameObject.SetActive(false);
                return;
            }
            RefreshUI();
        }

        private void RefreshUI()
        {
            if (GearManager.applyList != null)
            {
                // The label shows only for an empty list. An empty list still reaches the scroll
                // view, which clears any old rows.
                _noLabel.gameObject.SetActive(GearManager.applyList.Count <= 0);
                List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < GearManager.applyList.Count; i++)
                {
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    // Each applicant is wrapped in a fresh info, and its "info" key is exactly
                    // what GearApplyItem.Init reads.
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["info"] = GearManager.applyList[i];
                    infos.Add(info);
                }
                // The whole list is rebuilt on each refresh, for example after an agree or ignore.
                _svList.Init(infos);
            }
        }

        public override void OnClose(GameObject button = null)
        {
           
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            GearManager.OnGetApplyList -= OnGetApplyList;
            GearManager.OnApplyHandle -= OnApplyHandle;
            GearManager.OnGetRoom -= OnGetRoom;
            GearManager.OnLevelOver -= OnLevelOver;
        }

        public override void OnEnable()
        {
            GearManager.OnGetApplyList += OnGetApplyList;
            GearManager.OnApplyHandle += OnApplyHandle;
            GearManager.OnGetRoom += OnGetRoom;
            GearManager.OnLevelOver += OnLevelOver;
        }

        private void OnLevelOver()
        {
            UIManager.HideModule(HotfixUIModuleName.GearApplyPanel);
        }

        private void OnGetRoom(uint arg1, uint arg2)
        {
            // Closes only when room info exists and reports full; other room updates leave the
            // panel open.
            if (GearManager.roomInfo != null && GearManager.roomInfo.isFull == true)
            {
                UIManager.HideModule(HotfixUIModuleName.GearApplyPanel);
            }
        }

        private void OnApplyHandle(uint obj)
        {
            RefreshUI();
        }

        private void OnGetApplyList()
        {
            RefreshUI();
        }

        public override void Start()
        {
            
        }
    }
}
