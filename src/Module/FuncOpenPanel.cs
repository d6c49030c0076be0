/*
 * Shows the details of one function-open tip. Init turns its argument into a function id. Refresh
 * fills the name, detail text and optional icon from that id's FuncOpenTipsDefinition. Closing
 * hides the module by name.
 */
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class FuncOpenPanel : IGameHotFixPanelInterface
    {
        private UITexture _icon;
        private UILabel _funcNameLabel;
        private UILabel _detailLabel;
        private uint _funcId;

        public override void Awake()
        {
            _icon = transform.Find("Texture/Icon").GetComponent<UITexture>();
            _funcNameLabel = transform.Find("Texture/FuncNameLabel").GetComponent<UILabel>();
            _detailLabel = transform.Find("Texture/DetailLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// 界面开启或恢复的方法
        /// </summary>
        /// <param name="obj">传入区分界面的参数</param>
        /// <param name="isResume">是否为界面恢复打开</param>
        public override void Init(object obj = null, bool isResume = false)
        {
            // Convert.ToUInt32 maps null to 0 and parses numeric strings. A negative or
            // non-numeric value throws before anything is shown.
            _funcId = Convert.ToUInt32(obj);
            Refresh();
            // Runs after Refresh, whether or not a definition was found.
            HotfixPlayerPrefsUtil.ClearOpenFuncPanel();
        }

        public void Refresh()
        {
            FuncOpenTipsDefinition def = FuncOpenTipsDefined.GetInstance().GetDefinition(_funcId);
            // With no definition, the labels keep whatever the previously shown id left in them.
            if(def != null)
            {
                if (def.iconId > 0)
                {
                    _icon.gameObject.SetActive(true);
                    // The icon loads asynchronously. The object is shown right away, and the
                    // texture appears when the callback runs.
                    AssetManager.iconLoader.Load("Icon/Guide", def.iconId, (tex) =>
                    {
                        _icon.mainTexture = tex;
                    }
                    );
                }
                else
                {
                    // An iconId of 0 hides the icon entirely.
                    _icon.gameObject.SetActive(false);
                }

                _funcNameLabel.text = def.name;
                _detailLabel.text = def.preViewDetail1;
            }
        }

        public override void OnClose(GameObject button = null)
        {
            UIManager.HideModule("FuncOpenPanel", true);
        }

        public override void Start()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
