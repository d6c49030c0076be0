/*
 * Counterpart window for the newer crazy-gacha types. Init applies the same
 * all-children-share-one-type check. It sends old-type activities back to
 * ActivityCrazyGachaMainPanel and hides itself. Other types go to a HotfixActivityUsualPanel on
 * "ActivityCrazyGachaPanel2".
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityCrazyGachaMainPanel2 : IGameHotFixPanelInterface
    {
        private HotfixActivityUsualPanel _newGroup;

        public override void Awake()
        {
            maskClickClose = false;
            Transform trans = transform.Find("ActivityCrazyGachaPanel2");
            _newGroup = trans.AddComponent<HotfixActivityUsualPanel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // A non-ActivityInfo argument leaves the window unchanged.
            if (obj is ActivityInfo)
            {
                ActivityInfo info = obj as ActivityInfo;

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

                // Only the old type is redirected. Because the first panel forwards every other
                // type here, a consistent type moves at most one hop.
                if (type == ActivityCrazyGachaDefinition.OldType)
                {
                    //老的还回到旧界面
                    UIManager.ShowModule(HotfixUIModuleName.ActivityCrazyGachaMainPanel, info);
                    UIManager.HideModule(HotfixUIModuleName.ActivityCrazyGachaMainPanel2);
                }
                else
                {
                    _newGroup.Init(info);
                }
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
