/*
 * Shows one room member's row in the shared-strategy list: head icon, nickname, and a fixed set of
 * sub items, each holding one of the member's shared entries for the current level.
 * GearSharedPanel passes the kits prefab in through SetGearSharedKitsItem before calling Init, and
 * the sub items instantiate kits icons from it.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    public class GearSharedItem : Hotfix.IGameHotFixItemInterface
    {
        private PlayerHeadIcon _playerIcon;
        private UILabel _nameLabel;
        private UIGrid _grid;
        private List<GearSharedSubItem> _itemList = new List<GearSharedSubItem>();

        public override void Awake()
        { 
            _nameLabel = this.transform.Find("NameLabel").GetComponent<UILabel>();
            _grid = this.transform.Find("Grid").GetComponent<UIGrid>();
            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                HotfixItem hotfixItem = _grid.transform.GetChild(i).AddComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof(GearSharedSubItem).Name);
                GearSharedSubItem item = hotfixItem.panel as GearSharedSubItem;
                // Sub items are numbered from 1 for their titles.
                item.index = i + 1;
                _itemList.Add(item);
            }
        }
        public void SetGearSharedKitsItem(GameObject gearSharedKitsItem)
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].GearSharedKitsItem = gearSharedKitsItem;
            }
        }

        public void Init(GearRoomUserInfo gearRoom)
        {
            if(_playerIcon == null)
            {
                _playerIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(this.transform.Find("Icon").gameObject);
            }
            _playerIcon.Init(gearRoom.headImgId, gearRoom.headBorder, gearRoom.headPath);
            _nameLabel.text = gearRoom.nickname;

            // Every sub item is first reset to its empty state, so slots not filled below stay
            // visible as empty placeholders rather than being hidden.
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].Clear();
            }
            var levelDef = GearManager.GetNowLevelDef();
            GearSharedInfo sharedInfo;
            // A member with no entry leaves sharedInfo null, and all sub items stay empty.
            GearManager.sharedDict.TryGetValue(gearRoom.userId, out sharedInfo);
            if (sharedInfo != null && levelDef != null)
            {
                int shownCount = 0;
                for (int i = 0; i < sharedInfo.list.Count; i++)
                {
                    GearSharedDataInfo sharedData = sharedInfo.list[i];
                    // Only entries for the current level are shown, in list order, up to the
                    // number of sub items.
                    if (shownCount < _itemList.Count && levelDef.id == sharedData.id)
                    {
                        _itemList[shownCount].Init(gearRoom, sharedData);
                        shownCount++;
                    }
                }
            }

            _grid.Reposition();
        }


        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
