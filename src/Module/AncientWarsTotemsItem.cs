/*
 * Draws one totem icon for a camp. Init records the camp info, the slot id and whether experience
 * is maxed, then loads the camp-specific texture. The icon is greyed out unless experience is
 * maxed or the slot is already in the camp's totem list. ShowEffect later removes the grey and
 * replays the effect.
 */
using UnityEngine;
using Dalnoro.App.AncientWars;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class AncientWarsTotemsItem : IGameHotFixItemInterface
    {
        public uint id;

        private IconLoad _icon;

        private AncientWarsCampInfo _campInfo;

        private GameObject _effect;

        private bool _isMax;

        public override void Awake()
        {
            _effect = transform.Find("Effect").gameObject;
            _effect.gameObject.SetActive(false);
        }

        public void Init(AncientWarsCampInfo info, uint id, bool isMax)
        {
            this.id = id;
            _campInfo = info;
            _isMax = isMax;
            // The icon loader is added once and kept, because Init runs again each time the panel
            // refreshes this reused item.
            if(_icon == null)
            {
                _icon = transform.Find("Icon").AddComponent<IconLoad>();
            }
            _icon.Init(HotfixAssetChildPath.IconAncientWars, GetTexId());
            _icon.SetGray(!_isMax && !_campInfo.totemList.Contains(id));
            _effect.gameObject.SetActive(false);
        }

        private uint GetTexId()
        {
            // The texture id is camp times ten plus the slot id, so camp 2, slot 3 gives 23.
            return (uint)(_campInfo.camp * 10 + id);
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

        public void ShowEffect()
        {
            if (_campInfo != null && _icon != null)
            {
                _icon.SetGray(false);
                if (!_isMax)
                {
                    // Deactivating before activating restarts the effect even if it is still
                    // playing; once experience is maxed no effect is shown.
                    _effect.SetActive(false);
                    _effect.SetActive(true);
                }
            }
        }
    }
}
