/*
 * Shows the player's medals in the fixed icon slots under MedalGrid. The slots are filled from
 * HotfixUserManager.medals when enabled and again on every medal update event while enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.User;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public partial class PlayerInfoPanelExtend : Dalnoro.Hotfix.IGameHotFixItemInterface
    {

        /// -- Start
        private UIGrid _medalGrid;

        private List<ItemIconLoad> _medalList = new List<ItemIconLoad>();

        public override void Awake()
        {
            _medalGrid = transform.Find("MedalGrid").GetComponent<UIGrid>();

            for (int i = 0; i < _medalGrid.transform.childCount; i++)
            {
                // One ItemIconLoad is attached per child that exists at Awake, so the number of
                // slots is fixed from then on.
                _medalList.Add(_medalGrid.transform.GetChild(i).AddComponent<ItemIconLoad>());
            }

        }

        public void RefreshMedal()
        {
            List<uint> ls = HotfixUserManager.medals;
            for (int i = 0; i < _medalList.Count; i++)
            {
                // Medals beyond the slot count are not shown, and slots beyond the medal count are
                // cleared.
                if (i < ls.Count)
                {
                    _medalList[i].Init(ls[i]);
                }
                else
                {
                    _medalList[i].Clear();
                }
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            HotfixUserManager.OnMedalUpdate -= OnMedalUpdate;
        }

        public override void OnEnable()
        {
            HotfixUserManager.OnMedalUpdate += OnMedalUpdate;
            RefreshMedal();
        }

        /// <summary>
        /// The id passed in is ignored; the whole list is redrawn.
        /// </summary>
        private void OnMedalUpdate(uint obj)
        {
            RefreshMedal();
        }

        public override void Start()
        {

        }
        /// -- End

    }
}
