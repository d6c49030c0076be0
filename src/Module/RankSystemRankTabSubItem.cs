/*
 * Displays one server sub-tab. Init stores the server id, writes the same name into the normal and
 * selected labels, shows the Self marker when the server is the player's own, and applies the
 * selection. Clicks are forwarded through OnItemClick while the object is enabled, and the parent
 * tab changes the selection through SetSelect.
 */
using System;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class RankSystemRankTabSubItem : IGameHotFixItemInterface
    {
        public Action<RankSystemRankTabSubItem> OnItemClick;

        UnityEngine.GameObject normalGo;

        UILabel normalLabel;

        UnityEngine.GameObject selectGo;

        UILabel selectLabel;

        UnityEngine.GameObject my;

        /// <summary>
        /// Read by the parent tab when this item is clicked, to switch the tab's current server.
        /// </summary>
        public uint serverid;

        public override void Awake()
        {
            var tran = gameObject.transform;
            normalGo = tran.Find("NormalSprite").gameObject;
            normalLabel = normalGo.transform.Find("Label").GetComponent<UILabel>();
            selectGo = tran.Find("SelectSprite").gameObject;
            selectLabel = selectGo.transform.Find("Label").GetComponent<UILabel>();
            my = tran.Find("Self").gameObject;
        }

        public void Init(uint server, string name, bool select = false)
        {
            serverid = server;
            normalLabel.text = name;
            selectLabel.text = name;
            my.SetActive(server == Dalnoro.App.User.UserManager.serverId);
            SetSelect(select);
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClick;
        }


        void OnClick(GameObject go)
        {
            OnItemClick?.Invoke(this);
        }

        public void SetSelect(bool select)
        {
            normalGo.SetActive(!select);
            selectGo.SetActive(select);
        }

        public override void Start()
        {
        }
    }
}
