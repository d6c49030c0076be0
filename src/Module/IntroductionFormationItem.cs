/*
 * Displays one hero of a recommended lineup: its icon, name and up to three location tags. A click
 * on the icon opens the hero's main panel when the player owns that hero. The icon is taken from
 * the shared pool in OnEnable and returned in OnDisable together with the click handler, and Init
 * draws into it.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.Module
{
    public class IntroductionFormationItem : IGameHotFixItemInterface
    {
        UILabel[] _locationLabels;
        uint _unitId;
        CommonIcon _heroIcon;
        Transform _icon;
        UILabel _heroLabel;

        public override void Awake()
        {
            _icon = transform.Find("Icon");
            _locationLabels = new UILabel[3];
            _locationLabels[0] = transform.Find("_locationLabel").GetComponent<UILabel>();
            _locationLabels[1] = transform.Find("_locationLabel2").GetComponent<UILabel>();
            _locationLabels[2] = transform.Find("_locationLabel3").GetComponent<UILabel>();
            _heroLabel = transform.Find("_heroLabel").GetComponent<UILabel>();
        }

        public void Init(uint unitId)
        {
            // Stored even when no definition is found, so the click handler still searches for
            // this id.
            _unitId = unitId;
            var def = UnitDefined.GetInstance().GetUnitDefinition(unitId);
            if (def != null)
            {
                RefreshLocaltion(def);
                UIUtil.UpdateIconShow(_heroIcon, _unitId, (byte)7, 0, false, null, TipsTriggerType.Press, (byte)2);
                _heroLabel.text = def.name;
            }
        }

        /// <summary>
        /// Shows one label per location entry and hides the remaining labels. A null location array
        /// hides all three, and entries past the third are not shown.
        /// </summary>
        void RefreshLocaltion(UnitDefinition def)
        {
            int index = 0;
            if (def.location != null)
            {
                for (; index < _locationLabels.Length; index++)
                {
                    if (index >= def.location.Length)
                        break;
                    _locationLabels[index].gameObject.SetActive(true);
                    _locationLabels[index].text = def.location[index];
                }
            }
            for (int i = index; i < _locationLabels.Length; i++)
            {
                _locationLabels[i].gameObject.SetActive(false);
            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            if (_heroIcon == null)
                _heroIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(_icon.gameObject, _heroIcon);
            // The handler is added on every enable and removed in OnDisable, so it is attached
            // only once at a time.
            UIEventListener.Get(_icon.gameObject).onClick += OnClickHeroIcon;
        }

        public override void OnDisable()
        {
            if (_heroIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_heroIcon);
                _heroIcon = null;
            }
            UIEventListener.Get(_icon.gameObject).onClick -= OnClickHeroIcon;
        }
        public void OnClickHeroIcon(GameObject gameObject)
        {
            // Looks up the player's own hero by definition id, and if none matches, the click does
            // nothing.
            HeroInfo heroInfo = HeroManager.heroStateList.Find(p => p.definition.id == _unitId);
            if (heroInfo != null)
            {
                UIManager.ShowModule("HeroMainPanel", new object[] { (byte)0, heroInfo, null});
            }
        }
    }
}
