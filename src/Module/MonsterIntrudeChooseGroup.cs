/*
 * Shows one group of selectable entries as a row of toggle buttons and keeps the player's choice
 * for that group in HotfixPlayerPrefsUtil. Awake collects a toggle, a content label and a title
 * label from each child of "Grid", all at the same index. Init stores the group id, fills those
 * controls from the group's entries and hides toggles that have no entry. RefreshShow then selects
 * the toggle of the stored or default entry. A click stores the clicked entry's id, or stores 0
 * when that entry is already the current choice, and redraws.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Fight;
using Dalnoro.App;
using Dalnoro.Hotfix;
using Dalnoro.App.MonsterIntrude;

namespace Dalnoro.Module
{
    public class MonsterIntrudeChooseGroup : IGameHotFixItemInterface
    {
        public UILabel titleLabel;
        public List<ToggleButton> toggles = new List<ToggleButton>();
        public List<UILabel> contentLabels = new List<UILabel>();
        public List<UILabel> contenttitleLabels = new List<UILabel>();

        public uint group;
        #region override
        public override void Awake()
        {
            titleLabel = transform.Find("label").GetComponent<UILabel>();
            var parent = transform.Find("Grid");
            var count = parent.childCount;
            for (int i = 0; i < count; i++)
            {
                // toggles, contentLabels and contenttitleLabels stay parallel: index i in each
                // belongs to child i of the grid.
                var toggle = parent.GetChild(i).GetComponent<ToggleButton>();
                var label = toggle.transform.Find("label").GetComponent<UILabel>();
                var titlelabel = toggle.transform.Find("titleLabel").GetComponent<UILabel>();
                toggles.Add(toggle);
                contentLabels.Add(label);
                contenttitleLabels.Add(titlelabel);
            }
        }

        public void Init(uint gourp)
        {
            group = gourp;
            var groupDefs = MonsterIntrudeDefined.GetInstance().GetGroup(group);
            // The group title is read from the first entry, so the group needs at least one entry.
            titleLabel.text = groupDefs[0].groupName;
            // The loop runs over the toggles, so a group with more entries than toggles shows only
            // as many entries as there are toggles.
            for(int i=0;i<contentLabels.Count;i++)
            {
                if (i < groupDefs.Count)
                {
                    toggles[i].gameObject.SetActive(true);
                    contenttitleLabels[i].text = groupDefs[i].name;
                    if (groupDefs[i].scoreAddition >= 0)
                    {
                        // scoreAddition is a fraction shown as a whole percent, for example 0.15
                        // becomes "+15%"; negative values go to the branch below, where the number
                        // supplies its own minus sign, for example -0.1 becomes "-10%".
                        contentLabels[i].text = string.Format("+{0}%", (groupDefs[i].scoreAddition * 100).ToString("0."));
                    }
                    else
                    {
                        contentLabels[i].text = string.Format("{0}%", (groupDefs[i].scoreAddition * 100).ToString("0."));
                    }
                }
                else
                {
                    toggles[i].gameObject.SetActive(false);
                }    
            }
            RefreshShow();
        }

        void RefreshShow()
        {
            var datafunc = MonsterIntrudeDefined.GetInstance().GetGroup(group);
            var def = GetCurrentSelectDef(group);
            if(def != null)
            {
                // IndexOf compares against the list from GetGroup; if the entry is not found, the
                // result is -1 and no toggle is selected.
                var index = datafunc.IndexOf(def);
                SetChoose(index);
            }
            else
            {
                SetChoose(-1);
            }
        }

        /// <summary>
        /// Static so the panel can read choices for any group id. Returns the entry whose id
        /// matches the stored id. If no entry matches, it returns the entry flagged isDefault, or
        /// null when there is none. With duplicates, the last matching or last default entry wins.
        /// </summary>
        public static MonsterIntrudeEntryDefintion GetCurrentSelectDef(uint group)
        {
            var id = HotfixPlayerPrefsUtil.GetMonsterIntrudeChoose(group);
            MonsterIntrudeEntryDefintion def = null;
            MonsterIntrudeEntryDefintion defult = null;
            var datafunc = MonsterIntrudeDefined.GetInstance().GetGroup(group);
            for(int i=0;i<datafunc.Count;i++)
            {
                var d = datafunc[i];
                if(d.isDefault)
                {
                    defult = d;
                }
                if(d.id == id)
                {
                    def = d;
                }
            }
            if(def == null)
            {
                def = defult;
            }
            return def;
        }

        /// <summary>
        /// Any index outside the toggle range, such as -1, clears every toggle.
        /// </summary>
        public void SetChoose(int index)
        {
            for (int i = 0; i < toggles.Count; i++)
            {
                if (index == i)
                {
                    toggles[i].selected = true;
                }
                else
                {
                    toggles[i].selected = false;
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnEnable()
        {
            for (int i = 0; i < toggles.Count; i++)
            {
                var toggle = toggles[i];
                UIEventListener.Get(toggle.gameObject).onClick += OnClickToggle;
                // The toggle's index is stored as the listener parameter so OnClickToggle can map
                // the clicked object back to an entry.
                UIEventListener.Get(toggle.gameObject).parameter = i;
            }
        }

        public override void OnDisable()
        {
            foreach (var toggle in toggles)
            {
                // Removing the handler here pairs with OnEnable, so enabling again does not add a
                // second handler.
                UIEventListener.Get(toggle.gameObject).onClick -= OnClickToggle;
            }
        }

        void OnClickToggle(GameObject go)
        {
            int index = (int)UIEventListener.Get(go).parameter;
            var datafunc = MonsterIntrudeDefined.GetInstance().GetGroup(group);
            // Clicking the current choice stores 0, which clears the stored id. If no entry has id
            // 0, GetCurrentSelectDef then falls back to the default entry. So clicking the
            // selected default entry leaves it selected, while clicking another selected entry
            // moves the selection to the default.
            if(datafunc[index] == GetCurrentSelectDef(group))
            {
                HotfixPlayerPrefsUtil.SetMonsterIntrudeChoose(group, 0);
            }
            else
            {
                HotfixPlayerPrefsUtil.SetMonsterIntrudeChoose(group, datafunc[index].id);
            }
            RefreshShow();
        }
        #endregion
    }
}
