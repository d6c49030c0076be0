/*
 * Shows a player's header (id, name, head icon) and one FairArenaLineupItem row per formation. The
 * data comes either directly from a FairArenaEnemyInfo or, for a UserInfo, from FairArenaManager's
 * list for the other player it currently holds. Rows are created from the mounted prefab on
 * demand, reused on later refreshes and hidden when there are fewer formations. After layout, the
 * background grows by one grid cell for each formation past the first. For a UserInfo, the panel
 * listens for OnOtherFormations until OnDisable and redraws only when the manager's other player
 * is the one shown.
 */
using Qingame.Utils.Pool;
using Dalnoro.App.Cache;
using Dalnoro.App.FairArena;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FairArenaLineupPanel : IGameHotFixPanelInterface
    {
        private GameObject FairArenaLineupItem;
        private UILabel _idLabel;
        private UILabel _nameLabel;
        private UIWidget _top;
        private UIWidget _bottom;
        private UIGrid _grid;
        private UIWidget _bg;
        private int _bgHeight;
        private System.Collections.Generic.List<FairArenaLineupItem> _itemList = new System.Collections.Generic.List<FairArenaLineupItem>();
        private PlayerHeadIcon _head;
        private FairArenaEnemyInfo _info;
        private UserInfo _userInfo;
        private PrefabMount _prefabMount;
        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            FairArenaLineupItem = _prefabMount.GetGameObject("FairArenaLineupItem");
            _top = transform.Find("Top").GetComponent<UIWidget>();
            _idLabel = _top.transform.Find("IdLabel/Label").GetComponent<UILabel>();
            _nameLabel = _top.transform.Find("NameLabel").GetComponent<UILabel>();
            _head = AssetManager.AddUIComponent<PlayerHeadIcon>(_top.transform.Find("Icon").gameObject);

            _bottom = transform.Find("Bottom").GetComponent<UIWidget>();
            _grid = _bottom.transform.Find("Grid").GetComponent<UIGrid>();

            _bg = transform.Find("Bg").GetComponent<UIWidget>();
            // The height from the prefab is kept as the height for one formation, so each resize
            // starts from it rather than from the current height.
            _bgHeight = _bg.height;
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj is FairArenaEnemyInfo)
            {
                _info = obj as FairArenaEnemyInfo;
                _idLabel.text = _info.uid.ToString();
                _nameLabel.text = _info.nickname;
                _head.Init(_info.headImgId, _info.headBorder, _info.headPath, 1);
                RefreshLinrup(_info.formations);
            }
            else if (obj is UserInfo)
            {
                _userInfo = obj as UserInfo;
                _idLabel.text = _userInfo.userId.ToString();
                _nameLabel.text = _userInfo.nickName;
                _head.Init(_userInfo.headId, _userInfo.headBorderId, _userInfo.headPath, 1);
                // Removing before adding keeps a single subscription when Init runs again while
                // the panel is enabled.
                FairArenaManager.OnOtherFormations -= OnOtherFormations;
                FairArenaManager.OnOtherFormations += OnOtherFormations;
                // If the manager holds another player's data, nothing is drawn now. Rows from any
                // earlier call stay as they are until OnOtherFormations brings a match.
                if (_userInfo.userId == FairArenaManager.otherId)
                {
                    RefreshLinrup(FairArenaManager.otherUserList);
                }
            }
        }

        private void RefreshLinrup(System.Collections.Generic.List<FairArenaFormationInfo> formations)
        {
            for (int i = 0; i < formations.Count; i++)
            {
                FairArenaLineupItem item = null;
                if (i < _itemList.Count)
                {
                    item = _itemList[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    // A new row is instantiated under the grid, and the hotfix class is bound only
                    // if the prefab's HotfixItem has no panel yet.
                    HotfixItem hotfixItem = NGUITools.AddChild(_grid.gameObject, FairArenaLineupItem).GetComponent<HotfixItem>();
                    if (hotfixItem.panel == null)
                    {
                        hotfixItem.InitWithHotfixName(typeof(FairArenaLineupItem).Name);
                    }
                    item = hotfixItem.panel as FairArenaLineupItem;
                    _itemList.Add(item);
                }
                item.Init(formations[i]);
                item.SetNum(i + 1);
            }
            for (int i = formations.Count; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
            _grid.Reposition();
            // Example: three formations, a cell height of 120 and a base height of 300 give 2 ×
            // 120 + 300 = 540. With no formations, the height becomes the base minus one cell.
            _bg.height = (int)((formations.Count - 1) * _grid.cellHeight + _bgHeight);
            // The top and bottom widgets re-evaluate their anchors after the background resize.
            _top.ResetAndUpdateAnchors();
            _bottom.ResetAndUpdateAnchors();
        }

        public override void OnClose(GameObject button = null)
        {
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            FairArenaManager.OnOtherFormations -= OnOtherFormations;
        }
        public override void OnEnable()
        {
        }

        /// <summary>
        /// The event argument is ignored; the check compares the manager's otherId with the shown
        /// user instead.
        /// </summary>
        private void OnOtherFormations(uint obj)
        {
            if (_userInfo != null && _userInfo.userId == FairArenaManager.otherId)
            {
                RefreshLinrup(FairArenaManager.otherUserList);
            }
        }

        public override void Start()
        {
        }
    }
}
