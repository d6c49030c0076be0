/*
 * Hosts the room-creation part and the room list as two hotfix children built in Awake, and closes
 * itself once a room is held. Awake must run before Init, since Init activates and initialises
 * both children, and the list needs GearRoomAddItem from the PrefabMount first. OnGetRoom listens
 * to the same GearManager event as the list and hides the whole panel when a room uid and room
 * info both exist.
 */
using UnityEngine;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// 房间列表界面（龙之战车）
    /// </summary>
    public class GearRoomPanel : IGameHotFixPanelInterface
    {

        private GearRoomCreate _create;

        private GearRoomList _list;

        private PrefabMount _mount;

        public override void Awake()
        {
            maskClickClose = false;
            _mount = transform.GetComponent<PrefabMount>();
            var create = transform.Find("Create").AddComponent<HotfixItem>();
            create.InitWithHotfixName(typeof(GearRoomCreate).Name);
            _create = create.panel as GearRoomCreate;
            var roomListItem = transform.Find("List").AddComponent<HotfixItem>();
            roomListItem.InitWithHotfixName(typeof(GearRoomList).Name);
            _list = roomListItem.panel as GearRoomList;
            // Must be set before the list's Init, which uses this prefab the first time it builds
            // its scroll view.
            _list.GearRoomAddItem = _mount.GetGameObject("GearRoomAddItem");
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _create.gameObject.SetActive(true);
            _create.Init();
            _list.gameObject.SetActive(true);
            _list.Init();
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            GearManager.OnGetRoom -= OnGetRoom;
        }

        public override void OnEnable()
        {
            GearManager.OnGetRoom += OnGetRoom;
        }

        private void OnGetRoom(uint obj, uint userId)
        {
            if (GearManager.roomUid != 0 && GearManager.roomInfo != null)
            {
                UIManager.HideModule(HotfixUIModuleName.GearRoomPanel, true);
            }
        }

        public override void Start()
        {

        }
    }
}
