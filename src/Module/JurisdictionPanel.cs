/*
 * Shows a permissions explanation panel whose entries are buttons that each open a localized
 * tooltip describing one permission. Awake caches the three entry buttons and the grid and scroll
 * view by child path, and Init then uses those cached references. Init hides each entry's open and
 * close labels, registers the tooltips, and shows the third entry only on Android or on the
 * Windows player or editor. It then re-lays out the grid so the visible entries fit. OnDisable
 * unregisters the same buttons under the same platform test, so each tooltip registered in Init is
 * removed again.
 */
using Qingame.Sproto;
using UnityEngine;
using UnityEngine.Networking;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.App;
using Dalnoro.Enums;

using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class JurisdictionPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// These Chinese strings are not shown directly; Init passes them through
        /// LangDefined.GetText to get the displayed text.
        /// </summary>
        public static string Des1 = "保证游戏能够连接网络";
        public static string Des2 = "允许App获取设备ID，为您游戏帐号获得更安全的数据保障";
        public static string Des3 = "游戏安装存储及读取游戏存档和文件（包括必要的游戏进程与缓存以及读取、写入/下载/保存/修改图片或相册、文件、崩溃日志等信息）";

        public GameObject button1;
        public GameObject button2;
        public GameObject button3;
        public UIGrid uigrid;
        public UIScrollView uiscollView;
        public override void Awake()
        {
            // The paths are fixed child names under ScrollView/Space; renaming a child in the
            // prefab makes Find return null here.
            button1 = transform.Find("ScrollView/Space/JurisdictionButton1").gameObject;
            button2 = transform.Find("ScrollView/Space/JurisdictionButton2").gameObject;
            button3 = transform.Find("ScrollView/Space/JurisdictionButton3").gameObject;
            uigrid = transform.Find("ScrollView/Space").GetComponent<UIGrid>();
            uiscollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Both labels are hidden on all three entries, including the third on platforms where
            // the whole entry is later hidden.
            transform.Find("ScrollView/Space/JurisdictionButton1/CloseLabel").gameObject.SetActive(false);
            transform.Find("ScrollView/Space/JurisdictionButton1/OpenLabel").gameObject.SetActive(false);
            transform.Find("ScrollView/Space/JurisdictionButton2/CloseLabel").gameObject.SetActive(false);
            transform.Find("ScrollView/Space/JurisdictionButton2/OpenLabel").gameObject.SetActive(false);
            transform.Find("ScrollView/Space/JurisdictionButton3/CloseLabel").gameObject.SetActive(false);
            transform.Find("ScrollView/Space/JurisdictionButton3/OpenLabel").gameObject.SetActive(false);

            // Each entry is registered with the same tooltip skin and menu type, and only the text
            // differs.
            TipsManager.RegisterClick("ToolTipsSkin", button1, (byte)enum_tipsMenuType.ETipsMenu_MoreInfo, LangDefined.GetText(Des1));
            TipsManager.RegisterClick("ToolTipsSkin", button2, (byte)enum_tipsMenuType.ETipsMenu_MoreInfo, LangDefined.GetText(Des2));

            // The same platform test appears again in OnDisable; the two must stay identical so
            // the third button is unregistered exactly when it was registered.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                button3.gameObject.SetActive(true);
                TipsManager.RegisterClick("ToolTipsSkin", button3, (byte)enum_tipsMenuType.ETipsMenu_MoreInfo, LangDefined.GetText(Des3));
            }
            else
            {
                button3.gameObject.SetActive(false);
            }

            // Reposition runs after the third entry's visibility is set so the grid closes any
            // gap, and ResetPosition follows so the scroll view fits the new layout.
            uigrid.Reposition();
            uiscollView.ResetPosition();
        }

        public override void OnClose(GameObject button = null)
        {

        }
        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // These calls undo the registrations made in Init.
            TipsManager.UnRegister(button1);
            TipsManager.UnRegister(button2);
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                TipsManager.UnRegister(button3);
            }
        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }
    }
}
