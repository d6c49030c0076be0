/*
 * Represents one selectable prize cell: it shows the first award of its definition as a pooled
 * icon and, on click, toggles that definition's sub id in the panel's shared chooseSubId. Adding
 * checks the cap of the group whose list holds the definition, while removing has no check. After
 * either change, the cell updates its own highlight and invokes the parm's refreshCallback so the
 * panel recounts its labels.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityTurntableSelecttItemItem : IGameHotFixItemInterface
    {
        ActivitySelectTurntableItemOpenParm _parm;
        CommonIcon _icon;
        ActivitySelectTurntableDefintion _def;

        public override void Awake()
        {
        }

        /// <summary>
        /// Stores the shared parm by reference, so clicks here change the same list the panel
        /// reads.
        /// </summary>
        public void Init(ActivitySelectTurntableDefintion def, ActivitySelectTurntableItemOpenParm panelParm)
        {
            _parm = panelParm;
            _def = def;
            RefreshUI();
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnDisable()
        {
            // The icon goes back to the pool on disable and RefreshUI fetches it again, so a
            // hidden item holds no icon.
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }
            UIEventListener.Get(gameObject).onClick -= OnClickItem;
        }

        public override void OnEnable()
        {
            // Clears any earlier long-press registration; RefreshUI registers again for the
            // current award.
            TipsManager.UnRegister(gameObject);
            UIEventListener.Get(gameObject).onClick += OnClickItem;
        }

        public void RefreshUI()
        {
            if (_def != null)
            {
                if (_icon == null)
                {
                    // _icon is null on the first refresh and after any disable since then.
                    _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _icon);
                }
                // Only the first award entry is shown, so getAwards.list must hold at least one
                // entry.
                _icon.Init(2, _def.getAwards.list[0].id);
                _icon.SetGetNum(_def.getAwards.list[0].count);
                _icon.isTrigger = false;
                _icon.nameLabel = ItemDefined.GetInstance().GetItemName(_def.getAwards.list[0].id);

                TipsManager.RegisterLongPress("ItemTipsSkin", gameObject, 2, _def.getAwards.list[0].id);

                RefreshSelect();
            }
        }

        private void OnClickItem(GameObject go)
        {
            // Deselecting has no cap check.
            if (_parm.chooseSubId.Contains(_def.subId))
            {
                _parm.chooseSubId.Remove(_def.subId);
                RefreshSelect();
                _parm.refreshCallback?.Invoke();
            }
            else
            {
                // The group is found by list membership, checking type1 and then type2; a
                // definition in neither list is capped by chooseCount3.
                if (_parm.type1List.Contains(_def))
                {
                    int count = 0;
                    count = GetChoosedCount(count, _parm.chooseSubId, _parm.type1List);
                    TryAddChoose(count, _parm.chooseCount1, _parm.chooseSubId);
                }
                else if (_parm.type2List.Contains(_def))
                {
                    int count = 0;
                    count = GetChoosedCount(count, _parm.chooseSubId, _parm.type2List);
                    TryAddChoose(count, _parm.chooseCount2, _parm.chooseSubId);
                }
                else
                {
                    int count = 0;
                    count = GetChoosedCount(count, _parm.chooseSubId, _parm.type3List);
                    TryAddChoose(count, _parm.chooseCount3, _parm.chooseSubId);
                }
            }
        }

        private void TryAddChoose(int count, int limit, List<uint> chooedList)
        {
            // count is the number of picks already made in the group. With a limit of 2, two
            // existing picks show the tip and change nothing, while one existing pick adds this
            // id.
            if (count >= limit)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("选择已达上限"));
            }
            else
            {
                chooedList.Add(_def.subId);

                RefreshSelect();
                _parm.refreshCallback?.Invoke();
            }
        }

        /// <summary>
        /// Adds to the given count the number of defList entries whose sub id is chosen; every
        /// caller passes 0.
        /// </summary>
        private int GetChoosedCount(int count, List<uint> chooseSubId, List<ActivitySelectTurntableDefintion> defList)
        {
            foreach (ActivitySelectTurntableDefintion def in defList)
            {
                if (chooseSubId.Contains(def.subId))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Needs _icon to be set, so it is only reached after RefreshUI has fetched one.
        /// </summary>
        public void RefreshSelect()
        {
            if (_parm.chooseSubId.Contains(_def.subId))
            {
                _icon.isSelect = true;

            }
            else
            {
                _icon.isSelect = false;
            }
        }
    }
}
