/*
 * Shows one award icon inside a recycled scrolling list. Awake attaches a CommonIcon to the child
 * named "Icon" and adds UIDragScrollView so drags that start on the icon still move the list. Init
 * reads the "Info" entry from the loop data, and RefreshUI draws it only when that entry is an
 * AwardInfoDefinition. OnDisable removes the tip registration made on the icon's GameObject.
 */
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class CommonIconLoopItem : IGameHotFixLoopItemInterface
    {
        CommonIcon _icon;

        HotfixCurrencyLoopBaseInfo loopInfo;

        private object Info;

        public override void Awake()
        {
            _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject.transform.Find("Icon").gameObject);
            _icon.AddComponent<UIDragScrollView>();
        }

        public override void Init(object obj)
        {
            if(obj!=null)
            {
                loopInfo = obj as HotfixCurrencyLoopBaseInfo;

                // When the key is absent, Info is not reset and keeps whatever an earlier Init
                // stored.
                if(loopInfo.hotfixExtendedDict.TryGetValue("Info",out var value))
                {
                    Info = value;
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if(_icon!=null)
            {
                TipsManager.UnRegister(_icon.gameObject);
            }
        }

        public override void OnEnable()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            // Any other Info type, or none, leaves the icon as it already was.
            if(Info!=null&&Info is AwardInfoDefinition)
            {
               var _info =  Info as AwardInfoDefinition;
               UIUtil.UpdateIconShow(_icon, _info.id, _info.type, _info.count, false, _icon.gameObject, TipsTriggerType.Custom, 2);

            }
        }

        public override void Start()
        {
        }
    }
}
