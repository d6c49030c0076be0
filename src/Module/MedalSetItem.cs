#if USE_HOTFIX

using UnityEngine;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 佩戴徽章物件
    /// </summary>
    public class MedalSetItem : IGameHotFixLoopItemInterface
    {
        private ItemIconLoad _icon;

        private HotfixCurrencyLoopBaseInfo _baseInfo;


        public override void Awake()
        {
            _icon = gameObject.transform.Find("Icon").AddComponent<ItemIconLoad>();
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;

            _icon.Clear();
        }

        public override void RefreshUI()
        {
            uint medal = App.User.HotfixUserManager.GetMedal(dataIndex);

            if (medal == 0)
            {
                _icon.Clear();

                return;
            }

            _icon.Init(medal);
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

        public override void OnItemSelected(bool flag)
        {
        }

       public override void PlayStartTween(float delay, float time)
        {
        }

        public override void Start()
        {
        }
    }
}

#endif
