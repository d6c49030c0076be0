/*
 * One row offering a hero to add at a path node. Init fills in power, icon, level and name, and
 * stores the node and the row's slot index. Pressing the add button sends ReqEnterNode with the
 * node's group and index plus that slot, and the add panel hides when the manager raises
 * OnNodeAction. The icon is taken from the pool in OnEnable and returned in OnDisable, so Init
 * needs the row to be enabled to have an icon to fill.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroPathPVEHeroAddItem : IGameHotFixItemInterface
    {
        CommonIcon _heroIcon;
        GameObject _addBtn;
        UILabel _powerLabel;
        UILabel _nameLabel;
        HeroPathPVENode _node;
        int _idx;
        public override void Awake()
        {
            _addBtn = transform.Find("_addBtn").gameObject;
            _powerLabel = transform.Find("_powerLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
        }
        public void Init(HeroInfo hero, HeroPathPVENode node, int idx)
        {
            _node = node;
            _powerLabel.text = hero.fightPower.ToString();
            _heroIcon.Init(hero);
            _heroIcon.numLabel = hero.level.ToString();
            _nameLabel.text = hero.name;
            // The panel passes the list position plus one, so the first hero sends slot 1.
            _idx = idx;
        }
        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }
        public override void OnEnable()
        {
            if(_heroIcon == null)
            {
                _heroIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _heroIcon);
            }
            UIEventListener.Get(_addBtn).onClick += OnClickAdd;
            HeroPathPVEManager.OnNodeAction += OnEnterNodeBack;
        }
        /// <summary>
        /// Both arguments are ignored, so any node action closes the add panel.
        /// </summary>
        void OnEnterNodeBack(uint arg1, uint arg2)
        {
            UIManager.HideModule(HotfixUIModuleName.HeroPathPVEHeroAddPanel);
        }
        public override void OnDisable()
        {
            if (_heroIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache<CommonIcon>(_heroIcon);
                _heroIcon = null;
            }
            UIEventListener.Get(_addBtn).onClick -= OnClickAdd;
            HeroPathPVEManager.OnNodeAction -= OnEnterNodeBack;
        }
        public void OnClickAdd(GameObject btn)
        {
            HeroPathPVEManager.ReqEnterNode(_node.group,_node.idx, _idx);
        }
    }
}
