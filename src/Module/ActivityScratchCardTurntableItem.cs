/*
 * Shows one turntable entry: the icon of the entry's first reward at 60 by 60, and its description
 * in one of two labels. The icon comes from the shared pool on the first Init after enable and
 * goes back in OnDisable.
 */
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityScratchCardTurntableItem : IGameHotFixItemInterface
    {
        private UILabel _desLabel1;//可抽次数
        private UILabel _desLabel2;//已抽次数

        private CommonIcon _icon;

        private ActivityScratchCardDefinition _def;

        /// <summary>
        /// Returns 0 until Init has set a definition.
        /// </summary>
        public uint subId
        {
            get
            {
                if (_def != null)
                {
                    return _def.subId;
                }
                return 0;
            }
        }

        public override void Awake()
        {
            _desLabel1 = transform.Find("DesLabel1").GetComponent<UILabel>();
            _desLabel2 = transform.Find("DesLabel2").GetComponent<UILabel>();
        }

        public void Init(bool falg, ActivityScratchCardDefinition def)
        {
            _def = def;
            // transform.rotation is world rotation, so the icon starts with no world rotation
            // whatever its parent's rotation.
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _icon);
                _icon.transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            if (_def.rewards.list.Count > 0)
            {
                var award = _def.rewards.list[0];
                _icon.SetSize(60, 60, false);
                UIUtil.UpdateIconShow(_icon, award.id, award.type, award.count, false, _icon.gameObject, TipsTriggerType.Event, UIAlign.Center);
            }
            // The flag picks the label: true shows DesLabel2 and false shows DesLabel1, and
            // whichever is shown gets the same description text.
            if (falg)
            {
                _desLabel1.gameObject.SetActive(false);
                _desLabel2.gameObject.SetActive(true);
                _desLabel2.text = _def.des;
            }
            else
            {
                _desLabel1.gameObject.SetActive(true);
                _desLabel2.gameObject.SetActive(false);
                _desLabel1.text = _def.des;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Releasing the icon here means the next Init fetches a pooled icon again.
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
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
