/*
 * Shows a treasure box map point with its guarding formation and the item rewards of the type 3
 * prize for the current difficulty, laid out as a row of icons. Awake hides the award label and
 * creates the formation group on the Monster child. Init reads the prize and the level from the
 * OtherWorldBack passed in, and RefreshUI lays out the icons. Challenging needs at least one
 * action point left and returns the chosen fight parameters through OtherWorldBack.OnFightBack.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class OtherWorldBoxPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Icons created so far, reused by position between opens.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();

        private UILabel _awardLabel;

        private OtherWorldFormationGroup _group;
        private GameObject               _fightButton;
        private UIGrid                   _grid;
        private PreviewLoad _bxTexture;

        private OtherWorldBack _back;
        private OtherWorldPrizeSubDefinition _pDef;

        public override void Awake()
        {
            _awardLabel  = transform.Find("AwardLabel").GetComponent<UILabel>();
            _awardLabel.gameObject.SetActive(false);

            _fightButton = transform.Find("FightButton").gameObject;

            var item = transform.Find("Monster").AddComponent<HotfixItem>();
            // The group script is bound at runtime to the Monster child through HotfixItem, and
            // its panel is cast to the group type.
            item.InitWithHotfixName(typeof(OtherWorldFormationGroup).Name);
            _group = item.panel as OtherWorldFormationGroup;

            _bxTexture = transform.Find("BoxTexture").AddComponent<PreviewLoad>();

            _grid = transform.Find("AwardGrid").GetComponent<UIGrid>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _back = obj as OtherWorldBack;
            _group.Init(_back.posInfo.levelDef);
            _pDef = OtherWorldDefined.GetInstance()
                                         .GetOnePrizeByTypeAndDifficulty(3,
                                                                         OtherWorldManager
                                                                            .difficultyId);
            RefreshUI();
        }

        /// <summary>
        /// Does nothing when no prize is configured for this difficulty, so icons from an earlier
        /// open keep their state.
        /// </summary>
        private void RefreshUI()
        {
            if (_pDef == null)
                return;

            var itemList = _pDef.award;
            for (var i = 0; i < itemList.list.Count; i++)
            {
                var info = itemList.list[i];
                CommonIcon icon;
                // When the list is shorter than the reward count, a pooled icon is added under the
                // grid and appended, so the indexed read below returns it.
                if (i >= _iconList.Count)
                {
                    icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                    _iconList.Add(icon);
                }

                icon = _iconList[i];
                icon.gameObject.SetActive(true);
                icon.SetSize(90, 90);
                UIUtil.UpdateIconShow(icon,
                                      info.id,
                                      info.type,
                                      info.count,
                                      false,
                                      icon.gameObject,
                                      TipsTriggerType.Click,
                                      2);
            }

            // Icons past the reward count are left from a longer earlier list; they are hidden,
            // not released.
            var icons = _iconList.GetList();
            for (int i = itemList.list.Count; i < icons.Count; i++)
            {
                var item = icons[i];
                if (item != null)
                {
                    item.gameObject.SetActive(false);
                }
            }

            _grid.Reposition();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_fightButton).onClick -= OnFightClick;
            _iconList.OnDisable();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_fightButton).onClick += OnFightClick;
        }

        private void OnFightClick(GameObject go)
        {
            // A fight needs at least one action point left; otherwise only a tip appears.
            if (OtherWorldManager.actionLeftTimes <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("今日行动点不足,无法挑战"),
                                        1f);
                return;
            }

            var param = new App.Fight.FightParam(118, null);
            param.isSaveMode = false;

            param.goCallBack += OnGoCallBack;
            UIManager.ShowModule("FightSettingPanel2", param);
        }

        /// <summary>
        /// Hides the setup panel, then hands the chosen parameters to the owner of the back object
        /// through OnFightBack, which may be null.
        /// </summary>
        private void OnGoCallBack(App.Fight.FightParam obj)
        {
            UIManager.HideModule("FightSettingPanel2", true);
            _back.fightParam = obj;
            _back.OnFightBack?.Invoke(_back);
        }

        public override void Start()
        {
        }
    }
}
