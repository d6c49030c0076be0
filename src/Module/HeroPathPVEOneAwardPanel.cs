/*
 * Confirmation popup that previews a merged reward list and, when its button is pressed, sends a
 * claim request and hides itself. The Init argument picks the mode. Anything other than true gives
 * the one-click reward from the HotProjectDefined prize arrays. true gives the history rewards
 * summed over the NewMysteryAppendManager.historyIds definitions. Entries with the same item id
 * are added together, and each entry is shown by a CommonIcon pooled in _iconList; extra icons are
 * hidden. The click handler is added in OnEnable and removed in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroPathPVEOneAwardPanel : IGameHotFixPanelInterface
    {
        private UIScrollView _sv;
        private UIGrid _grid;
        private GameObject _getButton;
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
        /// <summary>
        /// _isEx is true in history mode. It is set by Init and later read by OnGetClick to choose
        /// which request to send.
        /// </summary>
        private bool _isEx;
        private UILabel _desLabel;

        public override void Awake()
        {
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _getButton = transform.Find("GetButton").gameObject;
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _isEx = false;
            // Any non-bool obj, including null, keeps the one-click mode.
            if (obj != null && obj is bool)
            {
                _isEx = (bool)obj;
            }
            // Maps item id to summed count. For example, ids [5,7,5] with nums [10,1,3] give
            // {5:13, 7:1}.
            Dictionary<uint, long> dicBouns = new Dictionary<uint, long>();
            if (!_isEx)
            {
                // Both arrays must exist and be the same length. Otherwise no rewards are listed,
                // but the description text is still set.
                if (HotProjectDefined.mysteryPathPrizeItemId != null && HotProjectDefined.mysteryPathPrizeItemNum != null && HotProjectDefined.mysteryPathPrizeItemId.Length == HotProjectDefined.mysteryPathPrizeItemNum.Length)
                {
                    for (int i = 0; i < HotProjectDefined.mysteryPathPrizeItemId.Length; i++)
                    {
                        var id = HotProjectDefined.mysteryPathPrizeItemId[i];
                        var itemCount = HotProjectDefined.mysteryPathPrizeItemNum[i];
                        if (dicBouns.TryGetValue(id, out long prevCount))
                        {
                            dicBouns[id] = itemCount + prevCount;
                        }
                        else
                        {
                            dicBouns[id] = itemCount;
                        }
                    }
                }
                // The description text is looked up by key through LangDefined.
                _desLabel.text = LangDefined.GetText("一键领取后,本期不可进行挑战,是否领取");
            }
            else
            {
                // When isHistoryAward is false the dictionary stays empty, so every pooled icon
                // gets hidden.
                if (App.NewMysteryAppendManager.isHistoryAward)
                {
                    for (int i = 0; i < NewMysteryAppendManager.historyIds.Length; i++)
                    {
                        var def = NewMysteryAppendDefined.GetInstance().GetDef(NewMysteryAppendManager.historyIds[i]);
                        // Missing definitions, or ones whose item arrays differ in length, are
                        // skipped. The rest add into the same dictionary.
                        if (def != null && def.itemId != null && def.itemNum != null && def.itemId.Length == def.itemNum.Length)
                        {
                            for (int x = 0; x < def.itemId.Length; x++)
                            {
                                var id = def.itemId[x];
                                var itemCount = def.itemNum[x];
                                if (dicBouns.TryGetValue(id, out long prevCount))
                                {
                                    dicBouns[id] = itemCount + prevCount;
                                }
                                else
                                {
                                    dicBouns[id] = itemCount;
                                }
                            }
                        }

                    }
                }
                // The format argument is the number of history ids, so 3 ids put 3 into {0}.
                _desLabel.text = string.Format(LangDefined.GetText("恭喜萌主在暗径轮回第{0}轮战役中冲出重围\n获得埋藏在暗径之下的轮回宝藏"), NewMysteryAppendManager.historyIds.Length);
            }

            // index counts the icons in use. An existing pooled icon is reused at each position,
            // and a new one is created on the grid only when the pool is too short.
            int index = 0;
            foreach (var pair in dicBouns)
            {
                CommonIcon icon;
                if (_iconList.Count <= index)
                {
                    icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                    _iconList.Add(icon);
                }
                else
                {
                    icon = _iconList[index];
                }
                // The size is set on every pass, so reused icons are also 90 by 90.
                icon.SetSize(90, 90, false);
                UIUtil.UpdateIconShow(icon, pair.Key, IconLodingType.hotItem, pair.Value, false, icon.gameObject, TipsTriggerType.OnPressT, (byte)TipsStyle.SuperBrief);
                index++;
            }
            // Icons from a longer earlier list are hidden from index onward. Null entries are
            // skipped.
            var pooledIcons = _iconList.GetList();
            for (int i = index; i < pooledIcons.Count; i++)
            {
                if (pooledIcons[i] != null && pooledIcons[i].gameObject != null)
                {
                    pooledIcons[i].gameObject.SetActive(false);
                }
            }
            _grid.Reposition();
            _sv.ResetPosition();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            _iconList.OnDisable();
            // Removing here pairs with the += in OnEnable, so enabling the panel again does not
            // add the handler twice.
            UIEventListener.Get(_getButton).onClick -= OnGetClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_getButton).onClick += OnGetClick;
        }

        /// <summary>
        /// Sends the request chosen by _isEx, then hides the panel at once without waiting for a
        /// reply.
        /// </summary>
        private void OnGetClick(GameObject go)
        {
            if (!_isEx)
            {
                QuickButlerManager.ReqQuickButlerHeroPathPvE();
            }
            else
            {
                NewMysteryAppendManager.ReqGet();
            }
            UIManager.HideModule(HotfixUIModuleName.HeroPathPVEOneAwardPanel, true);
        }

        public override void Start()
        {
        }
    }
}
