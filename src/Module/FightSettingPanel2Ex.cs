/*
 * Adds a tab bar to a fight settings panel, shown only for fight way type 202. On each tab change
 * it makes the source panel rebuild its hero list by calling that panel's private RefreshHeroList
 * through reflection. sourcePanel must be set before any tab change, and _fightParam reads the
 * panel's private field by reflection each time it is accessed.
 */
using UnityEngine;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Lang = Dalnoro.Defined.LangDefined;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.App.Util;
using Dalnoro.Defined;

using System.Reflection;

namespace Dalnoro.Module
{
    class FightSettingPanel2Ex : IGameHotFixItemInterface
    {
        public TabBar _listTabBar;

        public FightSettingPanel2 sourcePanel;

        public FightParam _fightParam { get { return sourcePanel.GetPrivateProperty("_fightParam") as FightParam; } }
        public Transform sourceTransform { get { return transform.parent; } }

        public override void Awake()
        {
            _listTabBar = sourceTransform.Find("DownTween/SelfTabBar").AddComponent<TabBar>();
            _listTabBar.Initialize("item");
            _listTabBar.SelectIndex = 0;
        }

        /// <summary>
        /// For type 202, both tabs are shown and the first is selected again, which requires at
        /// least two tabs. For any other param, or null, the bar is hidden.
        /// </summary>
        public void Init(FightParam fightParam)
        {
            if (fightParam != null && fightParam.fightWayType == 202)
            {
                _listTabBar.gameObject.SetActive(true);
                _listTabBar.items[0].target.gameObject.SetActive(true);

                _listTabBar.items[1].target.gameObject.SetActive(true);
                _listTabBar.SelectIndex = 0;
            }
            else
            {
                _listTabBar.gameObject.SetActive(false);
            }
        }

        public override void OnDestory()
        {

        }


        public override void Start()
        {

        }

        public override void OnDisable()
        {
            _listTabBar.OnSelectChanged -= OnSelectChange;
        }

        public override void OnEnable()
        {
            _listTabBar.OnSelectChanged += OnSelectChange;
        }

        private void OnSelectChange(int obj)
        {
            sourcePanel.CallPrivateMethod("RefreshHeroList");
        }
    }
}
