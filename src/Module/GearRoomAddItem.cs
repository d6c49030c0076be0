/*
 * Drives one row in a looping list of rooms the player can apply to join. Init receives a
 * HotfixCurrencyLoopBaseInfo and takes the GearRoomInfo stored under the "info" key. On first use
 * it also wraps each Grid child in a GearRoomAddItemPlayer. RefreshUI writes the member heads, the
 * member count and the apply state. The join button sends an apply request, and the manager's
 * OnApplyRoom event refreshes only the row whose room uid matches.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 加入小组的item
    /// </summary>
    public class GearRoomAddItem : IGameHotFixLoopItemInterface
    {
        private UIWidget _joinButton;
        private UILabel _joinLabel;
        private UIGrid _grid;
        private UILabel _numberLabel;

        private List<GearRoomAddItemPlayer> _headList = new List<GearRoomAddItemPlayer>();

        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private GearRoomInfo _info;

        public override void Awake()
        {
            _joinButton = gameObject.transform.Find("JoinButton").GetComponent<UIWidget>();
            _joinLabel = _joinButton.transform.Find("JoinLabel").GetComponent<UILabel>();
            _grid = gameObject.transform.Find("Grid").GetComponent<UIGrid>();
            _numberLabel = gameObject.transform.Find("NumberLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            // Head slots are built only once; a reused row keeps its slots, and the number of Grid
            // children fixes how many members can be shown.
            if (_headList.Count <= 0)
            {
                for (var i = 0; i < _grid.transform.childCount; i++)
                {
                    var item = _grid.transform.GetChild(i).AddComponent<HotfixItem>();
                    item.InitWithHotfixName(typeof(GearRoomAddItemPlayer).Name);
                    var itemPanel = item.panel as GearRoomAddItemPlayer;
                    _headList.Add(itemPanel);
                }
            }
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;

            // Cleared first so that OnApplyRoom and RefreshUI do not act on the previous room when
            // a recycled row's data has no "info" entry.
            _info = null;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("info", out var value))
            {
                _info = value as GearRoomInfo;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_joinButton.gameObject).onClick -= OnJoinClick;
            GearManager.OnApplyRoom -= OnApplyRoom;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_joinButton.gameObject).onClick += OnJoinClick;
            GearManager.OnApplyRoom += OnApplyRoom;
        }

        private void OnApplyRoom(uint uid)
        {
            // Every row receives this event, so the uid check limits the refresh to the room that
            // was applied to.
            if (_info != null && _info.uid == uid)
            {
                RefreshUI();
            }
        }

        private void OnJoinClick(GameObject go)
        {
            GearManager.ReqApplyRoom(_info);
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            if (_info != null)
            {
                // The count is shown as num over MaxRoom; for example, num 3 and MaxRoom 5 give
                // 3/5.
                _numberLabel.text = _info.num.ToString() + "/" + GearManager.MaxRoom.ToString();
                for (var i = 0; i < _headList.Count; i++)
                {
                    // Slots past the member list are cleared, so a room with 2 members and 4 slots
                    // fills slots 0 and 1 and clears slots 2 and 3.
                    if (i < _info.list.Count)
                    {
                        _headList[i].Init(_info.list[i]);
                    }
                    else
                    {
                        _headList[i].Clear();
                    }
                }

                _grid.Reposition();

                // A pending application greys the button and switches its label text.
                _joinButton.SetGray(_info.isApply);
                if (_info.isApply)
                {
                    _joinLabel.text = LangDefined.GetText("申请中");
                }
                else
                {
                    _joinLabel.text = LangDefined.GetText("申请加入");
                }

            }
        }

        public override void Start()
        {
        }
    }
}
