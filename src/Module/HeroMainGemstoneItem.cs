/*
 * Displays one gem slot. Given null, it shows the empty "No" placeholder. Given a gem, it shows
 * the gem's icon by item id and turns on the effect only for a maxed gem. Init relies on the
 * objects that Awake finds.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class HeroMainGemstoneItem : IGameHotFixItemInterface
    {
        GameObject _no;

        GameObject _gemstone;

        GameObject _effect;

        ItemIconLoad _icon;

        EquipGemstoneInfo _info;

        public override void Awake()
        {
            _no = transform.Find("No").gameObject;

            _gemstone = transform.Find("Gemstone").gameObject;
            _effect = _gemstone.transform.Find("Effect").gameObject;
            // Awake adds a new ItemIconLoad to the Icon child instead of looking up an existing
            // one.
            _icon = _gemstone.transform.Find("Icon").AddComponent<ItemIconLoad>();
        }
        public void Init(EquipGemstoneInfo info)
        {
            _info = info;
            // A null info is the empty add slot that HeroMainGemstone appends after the gems.
            if (_info == null)
            {
                _no.SetActive(true);
                _gemstone.SetActive(false);
                return;
            }
            _no.SetActive(false);
            _gemstone.SetActive(true);
            _effect.SetActive(_info.isMax);
            _icon.Init(_info.id);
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
