/*
 * Holds the world map's difficulty tabs, one sub-group per child of Tab, and keeps a single
 * selection and at most one expanded sub-group. Init splits difficulties 1..maxIndex into
 * consecutive ranges, each sized by its sub-group's item count. Item clicks arrive through
 * OnSelectChanged and header clicks through OnGroupChanged. A mask is shown while a sub-group is
 * expanded, and clicking the mask collapses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class HeroLegendMapDifficultGroup : IGameHotFixItemInterface
    {
        public List<HeroLegendMapDifficultSubGroup> itemList = new List<HeroLegendMapDifficultSubGroup>();
        public Action<int> OnSelect;
        public int selectIndex = 0;
        public HeroLegendMapDifficultSubGroup openGruop = null;

        GameObject _mask;

        public override void Awake()
        {
            _mask = transform.Find("Mask").gameObject;
            var tabTrans = transform.Find("Tab");
            for (int i = 0; i < tabTrans.childCount; i++)
            {
                var sub = tabTrans.GetChild(i).AddHotfixItemComponent<HeroLegendMapDifficultSubGroup>();
                sub.OnSelectChanged += OnSelectChanged;
                sub.OnGroupChanged += OnGroupChanged;
                itemList.Add(sub);
            }
        }

        public void Init(int maxIndex)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                itemList[i].gameObject.SetActive(false);
            }
            _mask.SetActive(false);

            // Ranges advance by each sub-group's full item count. For example, three sub-groups of
            // 5 items with maxIndex 12 give 1-5, 6-10 and 11-12. A fourth would start at 16, which
            // is past 12, so the loop stops and that sub-group stays hidden.
            int addIndex = 1;
            for (int i = 0; i < itemList.Count; i++)
            {
                var sub = itemList[i];
                int endMaxStep = Math.Min(addIndex + sub.itemList.Count - 1, maxIndex);
                if (endMaxStep < addIndex)
                    break;
                sub.gameObject.SetActive(true);
                sub.Init(addIndex, endMaxStep);
                sub.OpenSelect(false);
                addIndex += sub.itemList.Count;
            }
        }

        private void OnSelectChanged(int index)
        {
            if (openGruop != null)
            {
                openGruop.OpenSelect(false);
                openGruop = null;
            }
            _mask.SetActive(false);

            // Picking the index that is already selected only collapses the open group, because
            // OnSelect fires only on a change.
            if (index != selectIndex)
            {
                SelectIndex(index, true);
            }
        }

        /// <summary>
        /// With isAction false, every sub-group's display is updated without raising OnSelect.
        /// </summary>
        public void SelectIndex(int select, bool isAction)
        {
            selectIndex = select;
            for (int i = 0; i < itemList.Count; i++)
            {
                itemList[i].SelectIndex(select);
            }
            if (isAction && OnSelect != null)
                OnSelect(selectIndex);
        }

        private void OnGroupChanged(HeroLegendMapDifficultSubGroup group)
        {
            if (group != null)
            {
                var data = HeroLegendManager.GetSelectData();
                // A group is locked when (its first step minus 1) times showDifficultCount exceeds
                // the trial's difficulty. The first group starts at step 1, so its product is 0.
                if (data != null && (group.index - 1) * HeroLegendWorldMapPanel.showDifficultCount > data.diffcultDef.difficulty)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("未解锁"));
                    return;
                }

                // Clicking a different header collapses the previous group and expands this one,
                // while clicking the open header collapses it.
                if (group != openGruop)
                {
                    if (openGruop != null)
                        openGruop.OpenSelect(false);
                    openGruop = group;
                    openGruop.OpenSelect(true);
                    _mask.SetActive(true);
                }
                else
                {
                    if (openGruop != null)
                    {
                        openGruop.OpenSelect(false);
                        openGruop = null;
                        _mask.SetActive(false);
                    }
                }
            }
        }

        void OnMaskClick(GameObject go)
        {
            _mask.SetActive(false);
            if (openGruop != null)
            {
                openGruop.OpenSelect(false);
                openGruop = null;
            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_mask).onClick -= OnMaskClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_mask).onClick += OnMaskClick;
        }
    }
}
