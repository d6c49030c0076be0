/*
 * Draws one cell of the gacha rate list, an icon and a rate label, from either a configured drop
 * entry or a runtime RatioShowInfo. Init only picks which of the two sources the cell holds.
 * RefreshUI builds the icon and text from that source, and OnDisable gives the pooled icon back.
 */
using Dalnoro.App.Cache;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HotfixGachaRotiaHeroItem : IGameHotFixLoopItemInterface
    {
        private CommonIcon _icon;
        private UILabel _rotiaLabel;
        private GachaDropShowSubDefinition def;
        private RatioShowInfo info;
        
        public override void Init(object obj)
        {
            // Both sources are cleared first so a recycled cell never keeps data from its previous
            // row. If the dictionary holds neither key, RefreshUI only fetches the icon and leaves
            // the label as it was.
            def = null;
            this.info = null;
            // obj must be a HotfixCurrencyLoopBaseInfo with a filled hotfixExtendedDict. "def" is
            // checked before "info", so a dictionary carrying both uses the configured entry. This
            // local shadows the info field, which is why the field is written as this.info.
            var info = obj as HotfixCurrencyLoopBaseInfo;
            if (info.hotfixExtendedDict.ContainsKey("def"))
            {
                def = info.hotfixExtendedDict["def"] as GachaDropShowSubDefinition;
            }
            else if (info.hotfixExtendedDict.ContainsKey("info"))
            {
                this.info = info.hotfixExtendedDict["info"] as RatioShowInfo;
            }
        }
        public override void Awake()
        {
            this._rotiaLabel = this.gameObject.transform.Find("RatioLabel").GetComponent<UILabel>();
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
                // Nulling the field makes the next RefreshUI ask iconCache for an icon again
                // instead of holding the one just returned.
                _icon = null;
            }
        }

        public override void RefreshUI()
        {
            _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Icon").gameObject, _icon);
            if (def!=null)
            {
                // Type 2 looks up param as a unit id, and every other type looks it up as a robot
                // id and sets the icon to 70 by 70. If the lookup fails, the icon is left
                // uninitialised but the ratio text is still set.
                if (def.type == 2)
                {
                    var unitDefinition = UnitDefined.GetInstance().GetUnitDefinition((uint)def.param);
                    if (unitDefinition != null)
                    {
                        _icon.Init(unitDefinition);
                        _icon.isTrigger = false;
                    }
                }
                else
                {
                    var robotDef = RobotDefined.GetInstance().GetDefinition((uint)def.param);
                    if (robotDef != null)
                    {
                        _icon.Init(robotDef);
                        _icon.isTrigger = false;
                        _icon.SetSize(70, 70);
                    }
                }

                // The configured ratio is already a string and is shown unchanged.
                _rotiaLabel.text = def.ratio;
            }
            else if (info!=null)
            {
                UIUtil.UpdateIcon(_icon,info.id,(byte)info.type,info.count,false,true,100,_icon.gameObject);
                // The "0.000%" format multiplies by 100, so a showValue of 0.0125 displays as
                // 1.250%.
                this._rotiaLabel.text = info.showValue.ToString("0.000%");
            }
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

        public override void OnDestory()
        {
        }
    }
}
