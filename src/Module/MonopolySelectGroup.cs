/*
 * Shows six dice faces that let the player choose the high-cost move. Awake collects the
 * UITextures under Lattice, SetTex assigns their images, and Init stores the shared game data.
 * Clicking a face runs a series of checks and then sends a type 2 join request carrying the
 * 1-based face index. OnEnable binds the click handlers and OnDisable removes them.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Utils;
using Dalnoro.Mount;
using Dalnoro.App;
using Dalnoro.App.Item;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Guide;
using Dalnoro.App.Loader;
using Dalnoro.App.Shop;
using Dalnoro.App.Login;
using Dalnoro.App.Chat;
using Dalnoro.App.Sound;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
    public class MonopolySelectGroup :IGameHotFixItemInterface
    {
        /// <summary>
        /// Child order under Lattice gives each face its index.
        /// </summary>
        private List<UITexture> _texList = new List<UITexture>();
        private GameObject _closeBtn;
        private MonoGameDate _data;
        private Transform _lat;
        public override void Awake()
        {
            _closeBtn = gameObject.transform.Find("CloseButton").gameObject;
            _lat = transform.Find("Lattice");
            for (int i = 0; i < _lat.childCount; i++)
            {

                var tex = _lat.GetChild(i).GetComponent<UITexture>();
                _texList.Add(tex);
            }
        }

        /// <summary>
        /// Textures are assigned by position; extra entries are ignored, and faces without a
        /// matching entry keep their current image.
        /// </summary>
        public void SetTex(List<Texture2D> hTexList)
        {
            for (int i = 0; i < _texList.Count; i++)
            {
                if (i < hTexList.Count)
                {
                    _texList[i].mainTexture = hTexList[i];
                }
            }
        }

        public void Init(MonoGameDate info)
        {
            _data = info;
        }

        public override void OnDestory()
        {
        }


        private void OnSelectClick(GameObject go)
        {
            var tex = go.GetComponent<UITexture>();
            if (_data == null ||
                _data.info == null ||
                tex == null)
            {
                return;
            }

            // IndexOf returns -1 for an unknown texture, which becomes 0 and is ignored; the first
            // face becomes 1.
            int index = _texList.IndexOf(tex) + 1;
            if (index == 0)
            {
                return;
            }
            if (_data.isSelect)
            {

                UIManager.ShowFloatTips(LangDefined.GetText("请选择随机路事件"));
                return;
            }

            // Blocks the fork 4 state where tono type is not 4, because that state needs a normal
            // dice move.
            if (_data.lastForkingId == 4 &&
                _data.currentTonoType != 4)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请使用骰子"));
                return;
            }

            if (ActivityManager.GetActivityOpenState(_data.info) != ActivityOpenState.Open)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }

            if (HotfixActivityManager.activityMonopolyHandler.isCan == false)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("游戏进行中"));
                return;
            }

            if (ItemManager.GetItemCount(_data.highActionId) >= 1)
            {
                PropertyManager.OpenGet();
                // The fourth argument carries the chosen face, 1 to 6.
                ActivityManager.ReqJoinActivity(_data.info.definition.id, 0, 2, index);
            }

            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("道具消耗不足"));
            }
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_closeBtn).onClick -= OnCloseClick;
            for (int i = 0; i < _texList.Count; i++)
            {
                UIEventListener.Get(_texList[i].gameObject).onClick -= OnSelectClick;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_closeBtn).onClick += OnCloseClick;
            for (int i = 0; i < _texList.Count; i++)
            {
                UIEventListener.Get(_texList[i].gameObject).onClick += OnSelectClick;
            }
        }

        private void OnCloseClick(GameObject go)
        {
            transform.gameObject.SetActive(false);
        }

        public override void Start()
        {
        }
    }
}
