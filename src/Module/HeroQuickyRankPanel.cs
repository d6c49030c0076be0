/*
 * Shows the hero groups of a HeroSelectHandler in a vertical loop scroll list and sends the
 * handler's data when the confirm button is pressed. Init stores the handler, or keeps the
 * previous one, and wraps each entry for the rows under the key "info". While the panel is enabled
 * it listens to HotfixHeroManager.act and hides itself when the active heroes change. On disable
 * it also clears two camp dictionaries on HotfixHeroManager.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App;
using Dalnoro.App.Item;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class HeroQuickyRankPanel : IGameHotFixPanelInterface
    {
        private GameObject _ranBtn;
        private HotfixCurrencyLoopScrollView _sv;


        private HeroSelectHandler _handler;

        private List<HotfixItem> _itemList;
        public override void Awake()
        {
            _itemList = new List<HotfixItem>();
            _ranBtn = transform.Find("SureBtn").gameObject;
            _sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            // Cells are 122 by 122, one per line, built from the HeroQyickyRankItem prefab.
            _sv.ConfigScrollView(transform.GetComponent<PrefabMount>().GetGameObject("HeroQyickyRankItem"), ArrangeDirection.vertical, 122, 122, 0, 1, false);

            // With isImmediately set, the loop view is told to fill the first five cells right
            // away; what that means in practice depends on HotfixCurrencyLoopScrollView.
            _sv.immediatelyNum = 5;
            _sv.isImmediately = true;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Any other argument keeps the earlier handler, so the first Init must receive a
            // HeroSelectHandler, because RefreshUI reads _handler.
            if (obj != null && obj is HeroSelectHandler)
            {
                _handler = obj as HeroSelectHandler;
            }
            RefreshUI();
        }
        private void RefreshUI()
        {
            // If the handler has no list, the scroll view keeps whatever it showed before.
            var info = _handler.GetList;
            if (info == null)
            {
                return;
            }
            var tmpLi = new List<HotfixCurrencyLoopBaseInfo>();

            for (int i = 0; i < info.Count; i++)
            {
                var data = info[i];
                var tmpInfo = new HotfixCurrencyLoopBaseInfo();
                tmpInfo.hotfixExtendedDict = new Dictionary<string, object>();
                tmpInfo.hotfixExtendedDict["info"] = data;
                tmpLi.Add(tmpInfo);
            }


            _sv.Init(tmpLi);

        }

       

        public override void OnClose(GameObject button = null)
        {
            
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_ranBtn).onClick -= OnRankClick;

            // The camp dictionaries are cleared every time the panel is disabled, so their
            // contents last only while it is open.
            HotfixHeroManager.campDict3.Clear();
            HotfixHeroManager.campDict4.Clear();
            HotfixHeroManager.act -= OnActivateEvent;
        }

        /// <summary>
        /// 出战英雄变化后返回
        /// </summary>
        void OnActivateEvent(uint[] ids)
        {
            // The module is hidden by the object's name with "(Clone)" removed, which is the name
            // it was shown under.
            UIManager.HideModule(gameObject.name.Replace("(Clone)", string.Empty));
        }

        private void OnHeroRemoveEvent(List<HeroInfo> removeList)
        {
            
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_ranBtn).onClick += OnRankClick;

            HotfixHeroManager.act += OnActivateEvent;
        }

        void OnRankClick(GameObject go)
        {
            _handler.SendData();
        }

        public override void Start()
        {
        }
    }
}
