/*
 * Shows one shared strategy entry: its round count, its score, and the kits it uses, grouped by id
 * with a count each. Clear turns it into a numbered empty placeholder and Init fills it.
 * GearSharedItem calls Clear on every sub item before Init, which is also how the title gets set.
 * The entry's owner sees a cancel button that deletes it, while others see a set button that
 * applies its kits to their own setup.
 */
using Dalnoro.App.Gear;
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.User;

namespace Dalnoro.Module
{
    public class GearSharedSubItem : Hotfix.IGameHotFixItemInterface
    {
        /// <summary>
        /// 1-based position set by GearSharedItem; it is used only in the title.
        /// </summary>
        public int index = 0;
        /// <summary>
        /// Prefab for kits icons, assigned before Init so that GetItem can instantiate from it.
        /// </summary>
        public GameObject GearSharedKitsItem;
        private GameObject _info;
        private UIScrollView _sv;
        private UIGrid _grid;
        private GameObject _setButton;
        private GameObject _cancelButton;
        private UILabel _roundLabel;
        private UILabel _scoreLabel;
        private UILabel _titleLabel;
        private GameObject _empty;
        private GearSharedDataInfo _dataInfo;
        private GearRoomUserInfo _gearRoom;
        /// <summary>
        /// Pool of kits icons; it only grows, and surplus entries are hidden.
        /// </summary>
        private List<GearSharedKitsItem> _itemList = new List<GearSharedKitsItem>();
        public override void Awake()
        {
            _titleLabel = this.transform.Find("TitleLabel").GetComponent<UILabel>();
            _info = this.transform.Find("Info").gameObject;
            _sv = _info.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _setButton = _info.transform.Find("SetButton").gameObject;
            _cancelButton = _info.transform.Find("CancelButton").gameObject;
            _roundLabel = _info.transform.Find("RoundLabel").GetComponent<UILabel>();
            _scoreLabel = _info.transform.Find("ScoreLabel").GetComponent<UILabel>();
            _empty = this.transform.Find("Empty").gameObject;
        }

        public void Init(GearRoomUserInfo gearRoom,GearSharedDataInfo dataInfo)
        {
            _gearRoom = gearRoom;
            _dataInfo = dataInfo;
            _empty.SetActive(false);
            _info.SetActive(true);
            // Counts each kitsId and records each distinct id once. For kitsList ids 7, 3, 7 this
            // gives counts {7: 2, 3: 1} and ids [7, 3]. Sorting below turns the ids into [3, 7],
            // so the icons show 3 with *1, then 7 with *2.
            Dictionary<uint, int> _dict = new Dictionary<uint, int>();
            List<uint> _tempList = new List<uint>();
            for (int i = 0; i < _dataInfo.kitsList.Count; i++)
            {
                var kitsInfo = _dataInfo.kitsList[i];
                int kitsCount = 0;
                if(!_dict.TryGetValue(kitsInfo.kitsId, out kitsCount))
                {
                    _tempList.Add(kitsInfo.kitsId);
                }
                _dict[kitsInfo.kitsId] = kitsCount + 1;
            }
            _roundLabel.text = string.Format(LangDefined.GetText("回合数:{0}"), _dataInfo.round);
            _scoreLabel.text = string.Format(LangDefined.GetText("当次积分:{0}"), _dataInfo.score);

            int index = 0;
            _tempList.Sort(IdSort);
            foreach (var id in _tempList)
            {
                int kitsCount = 0;
                // Every id in the list was added to the dictionary above, so this lookup finds a
                // count each time.
                if (_dict.TryGetValue(id, out kitsCount))
                {
                    GetItem(index).Init(id, kitsCount);
                    index++;
                }
            }

            for (int i = index; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
            _grid.Reposition();
            _sv.ResetPosition();

            // Only the owner can withdraw the entry; everyone else can only apply it.
            if(UserManager.roleId == _gearRoom.userId)
            {
                _setButton.SetActive(false);
                _cancelButton.SetActive(true);
            }
            else
            {
                _setButton.SetActive(true);
                _cancelButton.SetActive(false);
            }
        }

        private int IdSort(uint x,uint y)
        {
            if(x > y)
            {
                return 1;
            }
            else if(x < y)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Reuses a pooled icon when one exists at this index; otherwise it instantiates the prefab
        /// under the grid and adds the copy to the pool. The HotfixItem component is taken from the
        /// prefab, and its panel is created only if the copy has none yet.
        /// </summary>
        private GearSharedKitsItem GetItem(int index)
        {
            if(index < _itemList.Count)
            {
                var item = _itemList[index];
                item.gameObject.SetActive(true);
                return item;
            }
            else
            {
                HotfixItem hotfixItem = NGUITools.AddChild(_grid.gameObject, GearSharedKitsItem).GetComponent<HotfixItem>();
                if (hotfixItem.panel == null)
                {
                    hotfixItem.InitWithHotfixName(typeof(GearSharedKitsItem).Name);
                }
                GearSharedKitsItem item = hotfixItem.panel as GearSharedKitsItem;
                _itemList.Add(item);
                return item;
            }
        }

        public void Clear()
        {
            _dataInfo = null;
            _titleLabel.text = string.Format(LangDefined.GetText("攻略:{0}"), index);
            _empty.SetActive(true);
            _info.SetActive(false);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_setButton).onClick -= OnSetClick;
            UIEventListener.Get(_cancelButton).onClick -= OnCancelClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_setButton).onClick += OnSetClick;
            UIEventListener.Get(_cancelButton).onClick += OnCancelClick;
        }

        private void OnCancelClick(GameObject go)
        {
            // Deletes by the entry's own index, not by this sub item's display index.
            GearManager.ReqDeleteShared(_dataInfo.index);
        }

        private void OnSetClick(GameObject go)
        {
            // Entries belong to one level; once the current level differs, the entry is reported
            // as outdated and is not applied.
            var levelDef = GearManager.GetNowLevelDef();
            if (levelDef == null || levelDef.id != _dataInfo.id)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("攻略已过期"));
                return;
            }
            // Existing kits are overwritten only after the player confirms in an alert; with none
            // set, the save is sent directly.
            if (GearManager.kitsList.Count > 0)
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("已设置有锦囊，使用后将覆盖现有设置，是否继续?"),
                    (object o) =>
                    {
                        GearManager.ReqSaveKits(_dataInfo.kitsList);
                    });
            }
            else
            {
                GearManager.ReqSaveKits(_dataInfo.kitsList);
            }
        }

        public override void Start()
        {
        }
    }
}
