/*
 * Attaches a HotfixActivityUsualPanel to the ActivityTimeLimitBossPanel3 child in Awake. Init
 * passes the ActivityInfo on to it, and the other lifecycle hooks do nothing.
 */
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    using UnityEngine;
    using Dalnoro.App.Activity;
    using Dalnoro.App.TimeDate;
    using Dalnoro.App.UI;
    using Dalnoro.Defined;
    using Qingame;


    public class ActivityTimeLimitBossMainPanel : IGameHotFixPanelInterface
    {
        public HotfixActivityUsualPanel panel;

        

        public override void Awake()
        {
           
            panel = transform.Find("ActivityTimeLimitBossPanel3").AddComponent<HotfixActivityUsualPanel>();
        }

        public override void Init(System.Object obj = null, bool isResume = false)
        {
            // Input that is not an ActivityInfo becomes null and is passed on as is.
            ActivityInfo info = obj as ActivityInfo;

            panel.Init(info);
        }

        #region 关闭界面接口
        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }
        #endregion
        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {
        }
    }
}
