/*
 * Drives a drop-down that shows and switches a hero's energize group. Init reads the hero's
 * current group index, and SetIndex shows it by mapping 1-based indexes onto the menu children.
 * Clicking a menu child only sends a switch request; the display changes when HotfixHeroManager
 * raises OnSwitchHeroEnergizeGroup for this hero's uid.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class SwitchEnergizeGroup : IGameHotFixItemInterface
    {
        public GameObject curItem;
        public UILabel curLabel;
        public List<GameObject> chooseItems;
        public UIPanel dropMenu;

        public HeroInfo _info;

        public int curIndex = 0;

        public void InitItems()
        {
            // The children are gathered once; Awake and OnEnable both call this, so the list
            // exists whichever runs first.
            if (chooseItems == null)
            {
                chooseItems = new List<GameObject>();
                Transform parent = transform.Find("DropMenu/Container/Grid");
                for (int i = 0; i < parent.childCount; i++)
                {
                    chooseItems.Add(parent.GetChild(i).gameObject);
                }
            }
        }

        public override void Awake()
        {
            InitItems();
            curLabel = transform.Find("curItem/Label").GetComponent<UILabel>();
            curItem = transform.Find("curItem").gameObject;
            dropMenu = transform.Find("DropMenu").GetComponent<UIPanel>();
            UIUtil.UpdatePanelOrder(dropMenu, 10);
        }

        public void Init(HeroInfo info)
        {
            _info = info;
            var index = HotHeroInfo.GetHeroEnergizeGroupIndex(info);
            this.SetIndex(index);
        }

        public void SetIndex(int index)
        {
            curIndex = index; 
            // Indexes are 1-based, so index 2 takes its label from chooseItems[1] and selects only
            // that toggle. An index of 0 or one above the count leaves the label unchanged and
            // selects no toggle.
            if (chooseItems.Count >= index && index > 0)
            {
                curLabel.text = chooseItems[index-1].transform.Find("Label").GetComponent<UILabel>().text;
            }

            for (int i = 0; i < chooseItems.Count; i++)
            {
                chooseItems[i].GetComponent<Dalnoro.Mount.ToggleButton>().selected = curIndex-1 == i;
            }

            // Every index change, including one that comes through OnSwitch, closes the menu.
            dropMenu.gameObject.SetActive(false);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            for (int i = 0; i < chooseItems.Count; i++)
            {
                UIEventListener.Get(chooseItems[i]).onClick -= OnClickChooseItem;
            }
            UIEventListener.Get(curItem).onClick -= OnClickCur;
            HotfixHeroManager.OnSwitchHeroEnergizeGroup -= OnSwitch;
        }

        public void OnSwitch(int index, uint heroUid)
        {
            // Events for other heroes are ignored, so several groups can listen at once.
            if(heroUid == this._info.uid)
            {
                SetIndex(index);
            }
        }

        public override void OnEnable()
        {
            InitItems();
            for (int i = 0; i < chooseItems.Count; i++)
            {
                UIEventListener.Get(chooseItems[i]).onClick += OnClickChooseItem;
                // The stored parameter is the 1-based group index that OnClickChooseItem reads
                // back and sends.
                UIEventListener.Get(chooseItems[i]).parameter = i+1;
            }
            UIEventListener.Get(curItem).onClick += OnClickCur;
            HotfixHeroManager.OnSwitchHeroEnergizeGroup += OnSwitch;
        }

        public override void Start() { }

        public void OnClickCur(GameObject go)
        {
            dropMenu.gameObject.SetActive(true);
        }

        public void OnClickChooseItem(GameObject go)
        {
            var index = (int)UIEventListener.Get(go).parameter;
            // The request goes out without touching the display; SetIndex runs only through
            // OnSwitch.
            HotfixHeroManager.ReqSwitchHeroEnergize(index, this._info.uid);
        }
    }
}
