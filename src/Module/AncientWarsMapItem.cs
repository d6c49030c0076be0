/*
 * Draws one camp tile on the ancient-wars map: its name, background, lock or current marker,
 * reward red point, resource bar and a countdown label. Init loads the camp definition, checks the
 * camp's bosses for unclaimed wins and calls RefreshState. RefreshState compares the camp with the
 * current one and, for current or later camps, ticks SecondsInvoke once a second. SecondsInvoke
 * reads the camp time from the manager and switches between "to start" and "to end" text. It stops
 * the tick once time runs out. Clicks are passed up as the camp number.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.AncientWars;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    public class AncientWarsMapItem : IGameHotFixItemInterface
    {
        public Action<byte> OnClickBack;

        private UILabel _nameLabel;
        private UILabel _timeLabel;
        private GameObject _lock;
        private GameObject _now;
        private GameObject _redPoint;
        private GameObject _resContainer;
        private byte _camp;
        private AncientWarsDefinition _def;
        /// <summary>
        /// Start flag seen on the last tick. It is reset in Init so the first tick after a start
        /// unlocks the tile.
        /// </summary>
        private bool _isStart;
        private PreviewLoad _bgLoad;

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _lock = transform.Find("Lock").gameObject;
            _now = transform.Find("Now").gameObject;
            _bgLoad = transform.Find("BgTexture").AddComponent<PreviewLoad>();
            _redPoint = transform.Find("RedPoint").gameObject;
            _resContainer = transform.Find("ResBar").gameObject;
        }

        private void AddBar(uint id)
        {
            List<ResourcesBarItemInfo> resources = ComponentUtil.CreateResourceBar(id);
            ResourcesToolBarInfo toolBarInfo = new ResourcesToolBarInfo();
            for (int i = 0; i < resources.Count; i++)
            {
                resources[i].addButtonBack = null;
            }
            toolBarInfo.parent = _resContainer;
            toolBarInfo.infoList = resources;
            // The widget key joins the panel name, the item id and "ResourcesToolBar", so each
            // camp's bar gets its own key.
            UIManager.ShowWidget("ResourcesToolBar", HotfixUIModuleName.AncientWarsPanel + id + "ResourcesToolBar", toolBarInfo, "tl");
        }

        public void Init(byte camp, byte campNew)
        {
            _isStart = false;
            _camp = camp;
            _def = AncientWarsDefined.GetInstance().GetCampDef(_camp);
            if (_def != null)
            {
                _nameLabel.text = _def.areaName;
                _bgLoad.Init(HotfixAssetChildPath.PreviewAncientWars, AncientWarsManager.MapTex + _camp);
            }
            _redPoint.SetActive(false);
            AncientWarsCampInfo campInfo = AncientWarsManager.GetCampInfo(_camp);
            // The red point shows if any boss in this camp was won but its reward is not yet
            // claimed. The loop stops at the first match.
            for (int i = 0; i < campInfo.bossList.Count; i++)
            {
                AncientWarsBossInfo info = campInfo.bossList[i];
                if (!info.isGeted && info.isWin)
                {
                    _redPoint.SetActive(true);
                    break;
                }
            }
            RefreshState(campNew);

            // The bar is added only while the container is still empty, so calling Init again does
            // not add a second bar.
            if (_resContainer.transform.childCount == 0)
            {
                Tick.StartCoroutineInvoke(StartCoroutineInvoke());
            }
        }

        System.Collections.IEnumerator StartCoroutineInvoke()
        {
            // The bar is built one frame after Init, not during it.
            yield return null;
            // Only camps 1 to 5 have a soul item, and any other camp gets no resource bar.
            switch (_camp)
            {
                case 1:
                    AddBar(HotfixItemFixedId.AncientWarsSoul1);
                    break;
                case 2:
                    AddBar(HotfixItemFixedId.AncientWarsSoul2);
                    break;
                case 3:
                    AddBar(HotfixItemFixedId.AncientWarsSoul3);
                    break;
                case 4:
                    AddBar(HotfixItemFixedId.AncientWarsSoul4);
                    break;
                case 5:
                    AddBar(HotfixItemFixedId.AncientWarsSoul5);
                    break;
            }
        }

        public void RefreshState(byte campNew)
        {
            // The tick is removed first so that repeated RefreshState calls never register
            // SecondsInvoke twice.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            if (_camp == campNew)
            {
                _now.SetActive(true);
                _lock.SetActive(false);
                SecondsInvoke();
                Tick.AddSecondsInvoke(SecondsInvoke);
            }
            else if (_camp > campNew)
            {
                _now.SetActive(false);
                _lock.SetActive(true);
                SecondsInvoke();
                Tick.AddSecondsInvoke(SecondsInvoke);
            }
            else
            {
                _now.SetActive(false);
                _lock.SetActive(false);
                _timeLabel.text = LangDefined.GetText("已结束");
            }
        }

        private void SecondsInvoke()
        {
            // The returned time is remaining seconds toward the start when isStart is false, and
            // toward the end when it is true. It is cast to uint for display, so only non-negative
            // values format sensibly.
            long time = AncientWarsManager.GetCampTime(_camp, out bool isStart);
            if (isStart)
            {
                // When an open camp reaches 0, the label shows ended, the current marker is hidden
                // and the tick stops. A later RefreshState is needed to start ticking again.
                if (time <= 0)
                {
                    _timeLabel.text = LangDefined.GetText("已结束");
                    _now.SetActive(false);
                    Tick.RemoveSecondsInvoke(SecondsInvoke);
                }
                else
                {
                    _timeLabel.text = string.Format(LangDefined.GetText("距离结束:{0}"), TimeUtil.Format((uint)time, false, true));
                    // _isStart was false on the previous tick and isStart is now true, so a locked
                    // camp unlocks the moment its countdown passes zero.
                    if (_isStart != isStart) //这种状态表示是刚刚开始
                    {
                        _lock.SetActive(false);
                        _now.SetActive(true);
                    }
                }
            }
            else
            {
                _timeLabel.text = string.Format(LangDefined.GetText("距离开始:{0}"), TimeUtil.Format((uint)time, false, true));
            }
            _isStart = isStart;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // The tick is removed on disable so a hidden tile stops updating its label.
            // RefreshState or Init adds it again.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(this.gameObject).onClick -= OnItemClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this.gameObject).onClick += OnItemClick;
        }

        private void OnItemClick(GameObject go)
        {
            if (OnClickBack != null)
                OnClickBack(_camp);
        }

        public override void Start()
        {

        }
    }

}
