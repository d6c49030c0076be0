/*
 * Shows one fortress's name, position, health and defender list, and holds a nested log panel for
 * the same fortress. Init stores the fortress, starts the log panel and requests the member list.
 * Nothing is drawn from the data until GuildWarNewManager raises OnRequestMember for the matching
 * side and position. RefreshUI then copies the fortress's userlist into _list and tells the wrap
 * helper how many rows to draw. The helper calls OnRenderWrapContent for each visible cell, and
 * each cell is bound to one user entry.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;

using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewAttackEnemyPanel : IGameHotFixPanelInterface
    {

        private UIWrapContent _wapContent;
        private UIWrapContentHelper _helper;

        
        private List<GuildWarNewUserInfo> _list;

        private GuildWarNewFortInfo _info;
        private UILabel _nameLabel;
        private UILabel _dataLabel;
        private UILabel _bloodLabel;
        private UIProgressBar _bloodBar;
        /// <summary>
        /// Collects, without duplicates, the row indexes the scroll list asked to render while
        /// _list was still null.
        /// </summary>
        private List<int> tempIndex = new List<int>();
        private GuildWarNewEnemyLogPanel _logPanel;

        public override void Awake()
        {
            // The child object gets a HotfixItem, and its hosted panel is cast so Init can later
            // pass the fortress to it.
            _logPanel = transform.Find("AttackEnemyLogPanel").AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildWarNewEnemyLogPanel).Name).panel as GuildWarNewEnemyLogPanel;
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _dataLabel = transform.Find("DataLabel").GetComponent<UILabel>();
            _bloodLabel = transform.Find("BloodLabel").GetComponent<UILabel>();
            _bloodBar = transform.Find("BloodBar").GetComponent<UIProgressBar>();
            _wapContent = (transform.Find("UserListPanel/ScrollView/Grid")).GetComponent<UIWrapContent>();
            _wapContent.cullContent = false;
            
            _helper = UIWrapContentHelper.Create(_wapContent);
            // Each time the wrap content needs a cell filled, the helper calls
            // OnRenderWrapContent.
            _helper.OnRenderEvent = OnRenderWrapContent;
        }

        /// <summary>
        /// Maps a scroll cell to the user at the same index in _list. A cell whose index is past
        /// the end is hidden, so with 3 users and 5 pooled cells, cells 3 and 4 are turned off.
        /// </summary>
        private void OnRenderWrapContent(GameObject gameObj, int index, int code)
        {
            if (_list == null)
            {
                if (tempIndex.IndexOf(index) == -1)
                {
                    tempIndex.Add(index);
                }
                return;
            }
            if (index >= _list.Count)
            {
                gameObj.SetActive(false);
                Debugger.Log("超出索引：Index:" + index + " " + _list.Count);
                return;
            }
            var tf = gameObj.transform;
            if (tf == null) { return; }
            var script = tf.GetComponent<HotfixItem>();
            // A cell gets its HotfixItem on first use, and that item is reused on later renders,
            // so recycled cells only rebind data.
            if (script == null)
            {
                script = tf.AddComponent<HotfixItem>();
                script.InitWithHotfixName(typeof(GuildWarNewAttackEnemyItem).Name);
            }
            (script.panel as GuildWarNewAttackEnemyItem).Init(_list[index]);
        }




        /// <summary>
        /// obj must be a GuildWarNewFortInfo, because _info is dereferenced right away. The final
        /// argument to RequestMember is passed as true. The reply is handled in OnRequestMember.
        /// </summary>
        public override void Init(object obj=null, bool isResume = false)
        {

            _info = obj as GuildWarNewFortInfo;

            _logPanel.Init(_info);

            GuildWarNewManager.RequestMember(_info.isMy, _info.pos,true);
        }


        private void RefreshUI()
        {
           
            _dataLabel.text= GuildWarNewManager.GetPosName(_info.pos);
            _nameLabel.text = _info.defintion.name;
            _bloodLabel.text = _info.blood + "/" + _info.bloodMax;
            // The bar shows the fraction of health left: for example, blood 300 of bloodMax 1200
            // gives 0.25.
            _bloodBar.value = (float)_info.blood / (float)_info.bloodMax;



            _list = _info.userlist;
            // The scroll is reset before the row count is refreshed, so a new list starts at the
            // top.
            _helper.ResetScroll();
            _helper.Refresh(_info.userlist.Count);
        }




        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            GuildWarNewManager.OnRequestMember -= OnRequestMember;
        }

        public override void OnEnable()
        {
            // OnRequestMember is subscribed only while the panel is enabled, so replies that
            // arrive while it is disabled do not redraw it.
            GuildWarNewManager.OnRequestMember += OnRequestMember;
        }

        /// <summary>
        /// A reply is used only for the same side. Position 0 is taken as matching any fortress,
        /// and any other position must equal this fortress's position.
        /// </summary>
        private void OnRequestMember(bool isMy ,int pos)
        {
            if(isMy == _info.isMy)
            {
                if (pos == 0 || pos == _info.pos)
                {
                    RefreshUI();
                }
            }
        }

        public override void Start()
        {
        }
    }
}
