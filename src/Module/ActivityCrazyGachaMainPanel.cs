/*
 * Routes a crazy-gacha activity to the right window by its definition type. Init requires every
 * child definition to share one type. The old type is shown here through a
 * HotfixActivityUsualPanel. Any other type opens ActivityCrazyGachaMainPanel2 and hides this
 * module. Panel2 does the reverse, so each type settles in one window.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityCrazyGachaMainPanel : IGameHotFixPanelInterface
    {
        private HotfixActivityUsualPanel _newGroup;

        public override void Awake()
        {
            maskClickClose = false;
            Transform trans = transform.Find("ActivityCrazyGachaPanel");
            _newGroup = trans.AddComponent<HotfixActivityUsualPanel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            ActivityInfo info = obj as ActivityInfo;
            // 0 means no type has been read yet, so the first child's type becomes the reference.
            // Example: types 2, 2, 3 fail at the third child.
            byte type = 0;
            for (int i = 0; i < info.definition.childList.Count; i++)
            {
                ActivityCrazyGachaDefinition def = info.definition.childList[i] as ActivityCrazyGachaDefinition;
                if (type == 0)
                {
                    type = def.type;
                }
                else if (type != def.type)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("配置错误"));
                    UIManager.HideModule(HotfixUIModuleName.ActivityCrazyGachaMainPanel2);
                    return;
                }
            }

            // With no children, type stays 0 and is compared with OldType as it is.
            if (type != ActivityCrazyGachaDefinition.OldType)
            {
                //新版打开新界面
                UIManager.ShowModule(HotfixUIModuleName.ActivityCrazyGachaMainPanel2, info);
                UIManager.HideModule(HotfixUIModuleName.ActivityCrazyGachaMainPanel);
            }
            else
            {
                //旧版原来表现不变
                _newGroup.Init(info);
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
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
