/*
 * Renders one cell of the buff scroll list: a buff icon, the rounds the buff has left, and a click
 * tooltip with its description. Init reads the buff from the "buff" key of the cell's
 * hotfixExtendedDict, the key GearInfoPanel fills, and RefreshUI draws it. OnDisable removes the
 * tooltip registration.
 */
using UnityEngine;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearInfoItem : IGameHotFixLoopItemInterface
    {
        private UILabel _desLabel;
        private IconLoad _icon;
        private GearFightAddBuff _buff;
        public HotfixCurrencyLoopBaseInfo baseInfo;

        public override void Awake()
        {
            _desLabel = gameObject.transform.Find("DesLabel").GetComponent<UILabel>();
           
        }


        /// <summary>
        /// 外部初始化传值
        /// </summary>
        public override void Init(object obj)
        {
            // The IconLoad is added once, the first time the cell is initialised, and then reused.
            if (_icon == null)
            {
                _icon = gameObject.transform.Find("Icon").AddComponent<IconLoad>();
            }
            // Reset first so a cell reused for data without a "buff" entry doesn't keep the
            // previous buff object.
            _buff = null;
            baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            object temporaryObject;
            if(baseInfo.hotfixExtendedDict != null &&baseInfo.hotfixExtendedDict.TryGetValue("buff",out temporaryObject))
            {
                _buff = temporaryObject as GearFightAddBuff;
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
            if(_buff != null && _buff.buffDef != null)
            {
                _icon.Init("Icon/Buff", _buff.buffDef.buffIcon);
                // Rounds left are the duration minus the rounds passed since the buff was added:
                // duration 3, added in round 5, now round 7 gives 1, and anything below zero shows
                // as 0.
                long time = _buff.buffDef.duration - (GearFightManager.round - _buff.round);
                if (time < 0)
                {
                    time = 0;
                }
                _desLabel.text = time.ToString();
                // Registers the description tooltip each time the cell is drawn; OnDisable
                // unregisters it.
                TipsManager.RegisterClick("ToolTipsSkin", gameObject, 2, _buff.buffDef.des);
            }
        }

        public override void Start()
        {

        }
    }
}
