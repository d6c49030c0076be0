// Stand-in for the client's UI component HeroPathSkillItem: kept to what the hot-fix uses.
// Its use button uses the skill (OnUseButtonClick).
// The parts' child names (grid, icon, useButton) and _useButton are the stand-in's own; src names none.
// Left empty: RefreshItems (drawing); OnUseButtonClick, RefreshUI (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.App.Item
{
    public class HeroPathSkillItem : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
            UIEventListener.Get(_useButton).onClick += OnUseButtonClick;
        }

        public virtual void RefreshUI()
        {
        }

        public virtual void OnUseButtonClick(GameObject go)
        {
        }

        public HeroPathSkillTimesInfo Info;

        // The player's fallen heroes on the path, for a revive skill to choose from.
        private List<HeroSelectItemInfo> GetDeathHeroList()
        {
            return HeroPathManager.GetMyHeroList().FindAll(p => p.isDie).ConvertAll<HeroSelectItemInfo>(p => new HeroSelectItemData { heroInfo = p.info });
        }

        // The hero chosen in the select panel is the skill's target.
        private void OnHeroSelect(object data, List<HeroSelectItemData> list)
        {
            if (list != null && list.Count > 0)
            {
                HeroPathManager.UseSkill(Info.def.id, list[0].heroInfo.uid);
            }
        }

        private void RefreshItems()
        {
        }

        private uint _alertId;

        private byte _alertType;

        private UIGrid _grid;

        private GameObject _useButton;

        private object _heroInfo;

        private CommonIcon _icon;

        private HeroPathOpponentInfo _info;

        private bool _state;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _grid = transform.Find("grid").GetComponent<UIGrid>();
            _icon = transform.Find("icon").GetComponent<CommonIcon>();
            _useButton = transform.Find("useButton").gameObject;
        }
    }
}
