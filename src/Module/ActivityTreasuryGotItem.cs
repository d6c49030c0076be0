/*
 * Fills one row of a looping list announcing an obtained reward. Init expects a
 * HotfixCurrencyLoopBaseInfo whose hotfixExtendedDict holds the ActivityTreasuryDefinition under
 * the key "info". RefreshItem writes the first award's colored name into a fixed message and
 * registers a press tip for that award on the whole row. OnDisable unregisters the tip. If the
 * dictionary or the entry is missing, or the entry has another type, the row is left unchanged.
 */
using Dalnoro.Defined;
using Dalnoro.App.UI;

using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Award;

namespace Dalnoro.Module
{
    public class ActivityTreasuryGotItem : IGameHotFixLoopItemInterface
    {

        private UILabel _label;

        private ActivityTreasuryDefinition _def;

        private HotfixCurrencyLoopBaseInfo _baseInfo;

        public override void Awake()
        {
            _label = gameObject.transform.Find("Label").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {

            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // Reset before lookup so a row reused by the loop list does not keep an earlier
            // definition.
            _def = null;
            if (_baseInfo.hotfixExtendedDict != null)
            {
                object defObj;
                if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out defObj))
                {
                    _def = defObj as ActivityTreasuryDefinition;
                }
            }
            if (_def != null)
            {
                RefreshItem();
            }
        }

        private void RefreshItem()
        {
            // Only the first award of the definition is announced; a definition with no awards
            // leaves the row untouched.
            if (_def.@get.list.Count > 0)
            {
                AwardInfoDefinition info = _def.@get.list[0];

                _label.text = string.Format("恭喜队长获得{0}", AwardManager.GetColorAwardName(info.type, info.id));

             // The tip is bound to the row's own GameObject, which is what OnDisable unregisters.
             HotUIUtil.ShowTips(this.gameObject, TipsTriggerType.Press, 2, info.type, info.id);
            }
        }


        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            TipsManager.UnRegister(gameObject);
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
        }

        public override void Start()
        {
        }
    }
}
