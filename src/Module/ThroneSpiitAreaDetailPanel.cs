/*
 * Detail panel listing the servers of one area in two columns inside a scroll view. Init chooses
 * the source list: the area id passed in, looked up through ThroneNewManager.curHandler, or the
 * current player's own server list when nothing is passed. RefreshContent shows the area number in
 * the title and alternates named servers between the two column labels. It then resets the scroll
 * view so the new text is shown from its start position.
 */
using Proto;
using System;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;

namespace Dalnoro.Module
{
    internal class ThroneSpiitAreaDetailPanel : IGameHotFixPanelInterface
    {
        #region 变量
        UILabel areaNameLabel;

        UILabel serverListLabel;
        UILabel serverListLabel2;
        private UIScrollView _sv;

        #endregion
        #region unity声明周期方法

        /// <summary>
        /// 脚本初始化方法
        /// </summary>
        public override void Awake()
        {
            maskClickClose = false;

            areaNameLabel = transform.Find("serverName").GetComponent<UILabel>();
            serverListLabel = transform.Find("Scroll View/Grid/serverList").GetComponent<UILabel>();
            serverListLabel2 = transform.Find("Scroll View/Grid/serverList2").GetComponent<UILabel>();
            _sv = (transform.Find("Scroll View").GetComponent<UIScrollView>());
            // Adjusts the sorting order of the scroll view's UIPanel by 2 through
            // UIUtil.UpdatePanelOrder.
            UIUtil.UpdatePanelOrder(_sv.GetComponent<UIPanel>(), 2);
        }
        /// <summary>
        /// 注册面板,会在实例化后执行
        /// </summary>
        /// <param name="obj"></param>
        public override void Init(object obj = null, bool isResume = false)
        {
           
            if (obj != null)
            {
                // Convert.ToInt32 accepts a boxed number or a numeric string; the result is then
                // cast to uint as the area key.
                int area = Convert.ToInt32(obj);
                RefreshContent(ThroneNewManager.curHandler.GetServerList((uint)area));
            }
            else {
                RefreshContent(ThroneNewManager.curHandler.selfServerList);
            }
           
        }

        public void RefreshContent(Throne_ServerListInfo list) {

            areaNameLabel.text = string.Format(LangDefined.GetText("第{0}大区"), list.Area);
            string leftNames = "";
            string rightNames = "";
            // curServer counts only the servers that were actually placed, not loop iterations, so
            // it decides which column the next named server goes to.
            int curServer = 0;
            for (int i = 0; i < list.infos.Count; i++)
            {
                // Servers with an empty name are skipped without advancing curServer. For example,
                // the names A, empty, B, C give A and C on the left and B on the right.
                if (curServer % 2 == 0)
                {
                    string serverName = ThroneNewManager.GetServerName(list.infos[i].server);
                    if (!string.IsNullOrEmpty(serverName))
                    {
                        leftNames += serverName + "\n";
                        curServer++;
                    }                    
                }
                else
                {
                    string serverName = ThroneNewManager.GetServerName(list.infos[i].server);
                    if (!string.IsNullOrEmpty(serverName))
                    {
                        rightNames += serverName + "\n";
                        curServer++;
                    }                    
                }              
            }
            serverListLabel.text = leftNames;
            serverListLabel2.text = rightNames;
            // The label contents change height here, so the scroll view is reset to its start
            // instead of keeping the previous offset.
            _sv.ResetPosition();
        }

        public override void OnClose(GameObject button = null)
        {
        }
        /// <summary>
        /// 脚本销毁方法
        /// </summary>
        public override void OnDestory()
        {
        }
        /// <summary>
        /// 脚本禁用方法
        /// </summary>
        public override void OnDisable()
        {           
        } 
        /// <summary>
        /// 脚本启用方法
        /// </summary>
        public override void OnEnable()
        {
        }
        /// <summary>
        /// 脚本启动前方法
        /// </summary>
        public override void Start()
        {           
        }

        #endregion

  

    }
}
