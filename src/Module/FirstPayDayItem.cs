/*
 * Shows one day's row of reward icons for a pay-prize activity. The parent calls Init with a prize
 * definition and the row's position. Init fills or reuses one icon per award, labels the day from
 * the definition's "day" value, and records the row's pixel width. Icons stay in _iconList across
 * Init calls, and surplus ones are hidden rather than destroyed.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class FirstPayDayItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Icons created so far, reused by index on later refreshes; entries past the current award
        /// count stay in the list but are hidden.
        /// </summary>
        ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();

        UILabel _dayLabel;
        UIGrid _grid;
        /// <summary>
        /// Set by Init to the award count times the grid cell width, so 3 awards in 100-wide cells
        /// give 300.
        /// </summary>
        public float width;
        ActivityPayPrizeDefinition def;
        /// <summary>
        /// Row position given by the parent; for row 0 the first icon gets a taller description
        /// height.
        /// </summary>
        int index;
        public override void Awake()
        {
            _dayLabel = transform.Find("DayLabel").GetComponent<UILabel>();
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
        }

        public void Init(ActivityPayPrizeDefinition prizeDef, ActivityInfo info, int index)
        {
            this.index = index;
            def = prizeDef;
            RefreshList(prizeDef.award);
            string day;
            prizeDef.passHotData.TryGetValue("day", out day);
            _dayLabel.text = string.Format(LangDefined.GetText("第{0}天"), Utils.StringUtil.GetBigNum(day.ToInt32()));
            width = prizeDef.award.list.Count * _grid.cellWidth;
        }


        /// <summary>
        /// 刷新物品列表
        /// </summary>
        /// <param name="award">物品列表</param>
        void RefreshList(ActivityItemList award)
        {

            for (int i = 0; i < award.list.Count; i++)
            {
                AwardInfoDefinition data = award.list[i];
                CommonIcon com = null;
                if (i < _iconList.Count)
                {
                    com = _iconList[i];
                    com.gameObject.SetActive(true);
                }
                else
                {
                    com = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                    _iconList.Add(com);
                }
                com.AddComponent<UIDragScrollView>();
                int showDesSecondHight = 85;
                // Only the first icon of the first row uses 100 instead of 85 as the description
                // height passed to UpdateIcon.
                if (index == 0 && i == 0)
                {
                    showDesSecondHight = 100;
                }
                UIUtil.UpdateIcon(com, data.id, data.type, data.count, false, true, showDesSecondHight, com.gameObject, TipsTriggerType.OnPress, TipsOpenPosition.BottomLeft);

                // Every icon in the row gets the same selected flag, taken from whether this row's
                // whole definition has been claimed, not from the single award.
                com.isSelect = ActivityManager.IsGetAwardOver(def); 
            }
            for (int i = award.list.Count; i < _iconList.Count; i++)
            {
                _iconList[i].gameObject.SetActive(false);
            }
            // Reposition after changing visibility so the layout only spaces the icons still
            // shown.
            _grid.Reposition();
        }
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            _iconList.OnDisable();
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
