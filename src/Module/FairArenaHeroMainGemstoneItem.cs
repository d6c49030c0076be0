/*
 * One gemstone slot that switches between an empty placeholder (No) and a gem icon. Init with null
 * or an id of 0 shows the placeholder. Any other id shows the Gemstone node, hides its Effect
 * child and loads the icon for that id through ItemIconLoad.
 */
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class FairArenaHeroMainGemstoneItem : IGameHotFixItemInterface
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
            // Effect and Icon sit under Gemstone, so hiding Gemstone also hides them.
            _icon = _gemstone.transform.Find("Icon").AddComponent<ItemIconLoad>();
        }

        public void Init(EquipGemstoneInfo info)
        {
            _info = info;
            if (_info == null || _info.id == 0)
            {
                _no.SetActive(true);
                _gemstone.SetActive(false);
            }
            else
            {
                _no.SetActive(false);
                _gemstone.SetActive(true);
                _effect.SetActive(false);
                _icon.Init(_info.id);
            }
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
