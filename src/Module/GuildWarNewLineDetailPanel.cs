/*
 * Lists the signed-in users on one attack line and offers a button to switch the player to that
 * line. Init takes the line number and redraws right away from GuildWarNewManager.signInUsers,
 * leaving out robots and users on other lines. The wrap helper then renders each filtered user
 * into a GuildWarNewLineDetailItem. A header shows the line name, the user count and the line cap.
 * The change button shows only while the line has room and IsCanChange allows it, and pressing it
 * calls ChangeLine and hides this module.
 */
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Mount;
using Qingame.Utils;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    public class GuildWarNewLineDetailPanel : IGameHotFixPanelInterface
    {

        private UIWrapContent _wapContent;
        private UIWrapContentHelper _helper;

        /// <summary>
        /// Collects, without duplicates, the indexes requested before the filtered list was built.
        /// </summary>
        private List<int> tempIndex = new List<int>();
        private List<GuildWarNewUserInfo> _list;
        private int _line;
        private UILabel _desLabel;
        private GameObject _changeButton;

        public override void Awake()
        {
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _changeButton = transform.Find("ChangeButton").gameObject;
            _wapContent = (transform.Find("UserListPanel/ScrollView/Grid")).GetComponent<UIWrapContent>();
            _wapContent.cullContent = false;
            
            _helper = UIWrapContentHelper.Create(_wapContent);
            _helper.OnRenderEvent = OnRenderWrapContent;
        }

        /// <summary>
        /// Binds scroll cell index to the filtered _list, and hides cells past its end.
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
            if (script == null)
            {
                script = tf.AddComponent<HotfixItem>();
                script.InitWithHotfixName(typeof(GuildWarNewLineDetailItem).Name);
            }
            (script.panel as GuildWarNewLineDetailItem).Init(_list[index]);
        }

        /// <summary>
        /// obj must be a boxed int. Unboxing throws on null or on any other type.
        /// </summary>
        public override void Init(object obj=null, bool isResume = false)
        {
            _line = (int)(obj);
            RefreshUI();
        }

        private void RefreshUI()
        {


            // FindAll returns a new list, so later changes to signInUsers show up only after
            // another RefreshUI.
            _list = GuildWarNewManager.signInUsers.FindAll(
                (p) => {

                    return p.line == _line && !ProjectSetting.IsRobot(p.userInfo.userId);
                }
                );

            _helper.ResetScroll();
            _helper.Refresh(_list.Count);
            // For example, 4 users on a line with a cap of 10 reads as the line name followed by
            // 4/10.
            _desLabel.text =string.Format("{0}进攻详情:{1}/{2}", GuildWarNewManager.GetLineName(_line),_list.Count, HotProjectDefined.guildWarRoadMaxNum);
            // A full line never offers the switch. Below the cap, IsCanChange(_line, false)
            // decides.
            if(_list.Count>= HotProjectDefined.guildWarRoadMaxNum)
            {
                _changeButton.SetActive(false);
            }
            else
            {
                _changeButton.SetActive(GuildWarNewManager.IsCanChange(_line, false));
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
            UIEventListener.Get(_changeButton).onClick -= OnChangeButtonClick;

        }

        public override void OnEnable()
        {
            UIEventListener.Get(_changeButton).onClick += OnChangeButtonClick;
        }

        /// <summary>
        /// The module is hidden right after the request, without waiting for a reply.
        /// </summary>
        private void OnChangeButtonClick(GameObject go)
        {
            GuildWarNewManager.ChangeLine(_line);
            UIManager.HideModule(HotfixUIModuleName.GuildWarNewLineDetailPanel, true);
        }

        public override void Start()
        {
        }
    }
}
