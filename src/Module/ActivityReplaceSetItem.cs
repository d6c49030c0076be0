/*
 * One requirement slot in the exchange group. It shows the camp, profession, star and hero-icon
 * limits from an ActivityReplaceHeroDefinition, plus a picked/required count. RefreshUI uses the
 * selection stored in the shared activityReplaceHandler under this item's index, but only while
 * the handler's selectDef is this item's definition. A click makes this definition the handler's
 * selectDef and opens HeroSelectPanel with a filtered, sorted candidate list. The panel's
 * callback, OnHeroSelect, redraws the progress and stores the picked heroes back in the handler
 * under the same index. The click handler is attached in OnEnable and removed in OnDisable.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    /// <summary>
    /// 替换英雄活动选择Item
    /// </summary>
    public class ActivityReplaceSetItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// 头像
        /// </summary>
        private IconLoad _heroIcon;

        /// <summary>
        /// 数量
        /// </summary>
        private UILabel _numLabel;

        /// <summary>
        /// 阵营
        /// </summary>
        private UISprite _camp;

        /// <summary>
        /// 职业
        /// </summary>
        private UISprite _porSelector;

        /// <summary>
        /// 星级
        /// </summary>
        private CommonIconHeroStar _star;

        /// <summary>
        /// 满足
        /// </summary>
        private UnityEngine.GameObject _satisfy;

        /// <summary>
        /// 不满足
        /// </summary>
        private UnityEngine.GameObject _noSatisfy;

        /// <summary>
        /// 背景
        /// </summary>
        private UISprite _bg;

        /// <summary>
        /// 英雄
        /// </summary>
        private UnityEngine.GameObject _hero;

        /// <summary>
        /// 下标
        /// </summary>
        public int index;

        /// <summary>
        /// 数据源
        /// </summary>
        private ActivityReplaceHeroDefinition _def;

        /// <summary>
        /// Exchange definition this slot belongs to. It is compared by reference with the handler's
        /// selectDef to decide whether the stored selection applies to this slot.
        /// </summary>
        private ActivityReplaceDefinition _selectDef;

        /// <summary>
        /// 属性
        /// </summary>
        public ActivityReplaceHeroDefinition def
        {
            get { return _def; }
        }
        /// <summary>
        /// 属性
        /// </summary>
        public ActivityReplaceDefinition selectDef
        {
            get { return _selectDef; }
        }

        public override void Awake()
        {
            _hero = transform.Find("Hero").gameObject;
            _numLabel = _hero.transform.Find("NumLabel").GetComponent<UILabel>();
            _camp = _hero.transform.Find("CampSelector").GetComponent<UISprite>();
            _star = _hero.transform.Find("Star").AddComponent<CommonIconHeroStar>();
            _heroIcon = _hero.transform.Find("Icon").AddComponent<IconLoad>();
            _bg = _hero.transform.Find("Bg").GetComponent<UISprite>();
            _porSelector = _hero.transform.Find("PorSelector").GetComponent<UISprite>();
            _satisfy = _hero.transform.Find("Satisfy").gameObject;
            _noSatisfy = _hero.transform.Find("NoSatisfy").gameObject;
        }
        
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(ActivityReplaceHeroDefinition def, ActivityReplaceDefinition selectDef)
        {
            // The owning group sets index before calling this, because RefreshUI reads the
            // selection by index.
            _def = def;
            _selectDef = selectDef;
            RefreshUI();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void RefreshUI()
        {
            _hero.gameObject.SetActive(true);
            // Removes any tip registration left on this reused object before redrawing.
            TipsManager.UnRegister(gameObject);
            // A zero camp, rank or pro means no limit on that attribute, and its marker is hidden.
            // The same zero rule decides which parts GetDes writes and which filters GetHeroList
            // applies.
            if (_def.camp == 0)     //阵营
            {
                _camp.gameObject.SetActive(false);
            }
            else
            {
                _camp.gameObject.SetActive(true);
                _camp.spriteName = UIUtil.GetCommonIconCamp(_def.camp);
            }

            if (_def.rank == 0)     //星级
            {
                _star.gameObject.SetActive(false);
            }
            else
            {
                _star.gameObject.SetActive(true);
                _star.Init(_def.rank);
            }

            if(_def.pro == 0)     //职业
            {
                _porSelector.gameObject.SetActive(false);
            }
            else
            {
                _porSelector.gameObject.SetActive(true);
                _porSelector.spriteName = UIUtil.GetCommonIconProfession(_def.pro);
            }

            // Stored selections belong to the handler's current selectDef. For any other
            // definition the slot shows nothing picked, e.g. a red "0/3" when num is 3.
            if(HotfixActivityManager.activityReplaceHandler.selectDef == _selectDef)
            {
                RefreshProgress(HotfixActivityManager.activityReplaceHandler.SelectListByIndex(index));
            }
            else
            {
                RefreshProgress(null);
            }

            // The icon stays hidden unless a rank-up definition is found. With rank 0 the unit's
            // own base rank is used for the lookup; for example, a base rank of 4 gives
            // GetRankUpDef(heroId, 4).
            _heroIcon.gameObject.SetActive(false);
            if (_def.heroId != 0)   //头像 英雄
            {
                var unitDef = UnitDefined.GetInstance().GetUnitDefinition(_def.heroId);
                HeroRankUpDefinition rankDef = null;
                if(_def.rank == 0)
                {
                    rankDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(_def.heroId, unitDef.rank);
                }
                else
                {
                    rankDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(_def.heroId, _def.rank);
                }
                if(rankDef != null)
                {
                    _heroIcon.gameObject.SetActive(true);
                    _heroIcon.Init("Icon/Unit", rankDef.iconId);
                }
                
            }
        }

        /// <summary>
        /// 刷新进度
        /// </summary>
        /// <param name="heroList"></param>
        public void RefreshProgress(List<HeroInfo> heroList)
        {
            // Progress compares the picked count with num. For example, 2 picked of 3 shows a red
            // "2/3", shows NoSatisfy and grays the background and icon, while 3 or more shows
            // plain text and Satisfy. A null list is drawn the same as an empty one.
            if(heroList != null)
            {
                _numLabel.text = heroList.Count.ToString() + "/" + _def.num.ToString();
                if(heroList.Count < _def.num)
                {
                    _numLabel.text = TextColorUtil.GetRed(heroList.Count.ToString() + "/" + _def.num.ToString());
                    _satisfy.SetActive(false);
                    _noSatisfy.SetActive(true);
                    _bg.SetGray(true);
                    _heroIcon.SetGray(true);
                }
                else
                {
                    _numLabel.text = heroList.Count.ToString() + "/" + _def.num.ToString();
                    _satisfy.SetActive(true);
                    _noSatisfy.SetActive(false);
                    _bg.SetGray(false);
                    _heroIcon.SetGray(false);
                }
            }
            else
            {
                _numLabel.text = TextColorUtil.GetRed("0/" + _def.num.ToString());
                _satisfy.SetActive(false);
                _noSatisfy.SetActive(true);
                _bg.SetGray(true);
                _heroIcon.SetGray(true);
            }
        }

        /// <summary>
        /// 点击Item
        /// </summary>
        /// <param name="go"></param>
        private void OnItemClick(UnityEngine.GameObject go)
        {
            // The handler's selectDef is set before the panel opens, so that OnHeroSelect's
            // reference check matches this item when the panel calls back.
            if (_def != null)
            {
                HotfixActivityManager.activityReplaceHandler.HeroSelect(_selectDef);
                // The pass data carries this item's callback, its required count, its camp and the
                // IsCanSelect check.
                HeroSelectPassData param = CreateHeroSelectPassData();
                param.needDes = GetDes();
                param.list = GetHeroList();
                UIManager.ShowModule("HeroSelectPanel", param);
            }
        }

        /// <summary>
        /// 伙伴选择回调
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dataList"></param>
        private void OnHeroSelect(object obj, List<HeroSelectItemData> dataList)
        {
            // The result is ignored if the handler's selectDef has changed to another definition
            // since the panel opened. Entries without heroInfo are dropped, so the count only
            // includes real heroes.
            if(HotfixActivityManager.activityReplaceHandler.selectDef == _selectDef)
            {
                List<HeroInfo> list = new List<HeroInfo>();
                for (int i = 0; i < dataList.Count; i++)
                {
                    if (dataList[i].heroInfo != null)
                    {
                        list.Add(dataList[i].heroInfo);
                    }
                }
                RefreshProgress(list);
                // Storing the list under index lets a later RefreshUI or GetHeroList for this slot
                // read it back through SelectListByIndex.
                HotfixActivityManager.activityReplaceHandler.SetHeroBack(index, list);
            }
        }

        /// <summary>
        /// 创建伙伴选择参数
        /// </summary>
        /// <returns></returns>
        private HeroSelectPassData CreateHeroSelectPassData()
        {
            return new HeroSelectPassData(OnHeroSelect, _def.num, null, _def.camp, IsCanSelect);
        }

        /// <summary>
        /// 卡牌是否能被选择
        /// </summary>
        /// <returns></returns>
        private bool IsCanSelect(HeroInfo info, bool isTips)
        {
            // A hero can be offered for picking only when HeroManager.IsHeroCanDelete accepts it;
            // isTips is passed through unchanged.
            return HeroManager.IsHeroCanDelete(info, isTips);
        }

        /// <summary>
        /// 规则
        /// </summary>
        /// <returns></returns>
        private string GetDes()
        { 
            // Builds the requirement text from the nonzero attributes in the order camp,
            // profession, star, then wraps it in the "需{0}英雄" template. For example, camp set and
            // rank 5 gives the camp part followed by "5星" inside the template. If all three are
            // zero, the result is an empty string.
            string str = string.Empty;
            if (_def.camp != 0)
                str += string.Format(LangDefined.GetText("{0}阵营"), UnitCamp.GetName(_def.camp));
            if (_def.pro != 0)
                str += string.Format(LangDefined.GetText("{0}职业"), UnitProfession.GetName(_def.pro));
            if (_def.rank != 0)
                str += string.Format(LangDefined.GetText("{0}星"), _def.rank);
            if (!string.IsNullOrEmpty(str))
                str = string.Format(LangDefined.GetText("需{0}英雄"), str);
            return str;
        }

        /// <summary>
        /// 获取英雄列表
        /// </summary>
        /// <returns></returns>
        private List<HeroSelectItemInfo> GetHeroList()
        {
            // Starts from the handler's optionList and narrows it with FindAll for each nonzero
            // attribute; FindAll returns a new list each time. When all four attributes are zero,
            // allList is still the handler's own list, and the Sort below reorders it in place.
            List<HeroInfo> allList = HotfixActivityManager.activityReplaceHandler.optionList;
            if(_def.heroId != 0)
            {
                allList = allList.FindAll(p => p.unitId == _def.heroId);
            }
            if(_def.rank != 0)
            {
                allList = allList.FindAll(p => p.rank == _def.rank);
            }
            if(_def.camp != 0)
            {
                allList = allList.FindAll(p => p.definition.camp == _def.camp);
            }
            if(_def.pro != 0)
            {
                allList = allList.FindAll(p => p.definition.profession == _def.pro);
            }
            allList.Sort(UnitSortUtil.HeroActiveSort);
            // Already picked heroes go first and are marked selected (i < selectCount), followed
            // by the filtered candidates. For example, 2 picked and 5 candidates give 7 entries,
            // of which the first 2 are marked.
            List<HeroInfo> select = HotfixActivityManager.activityReplaceHandler.SelectListByIndex(index);
            List<HeroInfo> sort = new List<HeroInfo>();
            int selectCount = 0;
            if (select != null)
            {
                sort.AddRange(select);
                selectCount = select.Count;
            }
            sort.AddRange(allList);
            List<HeroSelectItemInfo> list = new List<HeroSelectItemInfo>();
            for (int i = 0; i < sort.Count; i++)
            {
                HeroSelectItemInfo dataItem = new HeroSelectItemInfo(sort[i], i < selectCount);
                list.Add(dataItem);
            }
            return list;
        }

        /// <summary>
        /// 摧毁
        /// </summary>
        /// <returns></returns>
        public override void OnDestory()
        {

        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <returns></returns>
        public override void OnDisable()
        {
            // Removal pairs with the addition in OnEnable, so repeated enabling does not stack
            // click handlers.
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
        }

        /// <summary>
        /// 打开
        /// </summary>
        /// <returns></returns>
        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
        }

        /// <summary>
        /// 开始
        /// </summary>
        public override void Start()
        {

        }
    }
}
