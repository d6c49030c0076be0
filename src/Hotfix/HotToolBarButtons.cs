/*
 * Replaces two ToolBarButtons methods, and neither calls the original. The notify button click
 * calls JoinQQGroup.Join. Init only shows or hides the announcement button according to
 * HotPlatSettingDefined.HotfixIsJoinGroup.
 */
using Qingame;
using Dalnoro.App.Util;
using Dalnoro.App.Utils;
using Dalnoro.Module;
using wxb;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 按钮条
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ToolBarButtons))]
    class HotToolBarButtons
    {
        /// <summary>
        /// 按钮点击事件回调 这里加上跳转到QQ群的方法
        /// </summary>
        [ReplaceFunction]
        static void OnNotifyClick(ToolBarButtons btn, GameObject go)
        {
            JoinQQGroup.Join();
        }
        /// <summary>
        /// The original Init does not run, and this method assumes the private _announcementButton
        /// field holds a GameObject.
        /// </summary>
        [ReplaceFunction]     
        public static void Init(ToolBarButtons btn)
        {
            var AnnouncementBtn = btn.GetPrivateField("_announcementButton") as GameObject;
            if(HotPlatSettingDefined.HotfixIsJoinGroup())
            {              
                AnnouncementBtn.gameObject.SetActive(true);
            }
            else
            {
                //在qq群官方渠道，不是使用qq登陆和测试qq登陆的，隐藏掉
                AnnouncementBtn.gameObject.SetActive(false);
            }
           
        }
        
    }
}
