/*
 * Hosts a tab bar and one guild quest group. Awake gives the group the item prefab from
 * PrefabMount and the Guild show type, then attaches a red-dot widget to the first tab. Init
 * selects the tab passed as an int, or tab 0. The selection handler, subscribed in OnEnable,
 * activates and initialises the group when the index equals GuildTaskPanelFlag.Guild. OnDisable
 * unsubscribes and sets the selection to -1.
 */
using Qingame.Utils;
using Dalnoro.App.UI;
using Dalnoro.App;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Dalnoro.App.Loader;
using Dalnoro.App.Notify;

namespace Dalnoro.Module
{
    public class GuildTaskPanel : IGameHotFixPanelInterface
    {
        private TabBar _tab;
        private PrefabMount _prefabMount;
        private GuildTaskGroup _guild;
        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _tab = transform.Find("TabBar").AddComponent<TabBar>();
            _tab.Initialize();

            GameObject _taskItem = _prefabMount.GetGameObject("GuildTaskItem");
            // The group is created through a HotfixItem, and its hosted panel is cast to
            // GuildTaskGroup. It must exist before the next lines assign its prefab and type.
            _guild = transform.Find("GuildTaskGroup").AddComponent<HotfixItem>().InitAwake().panel as GuildTaskGroup;
            _guild.TaskItem = _taskItem;
            _guild.type = (AchieveShowType)HotfixAchieveShowType.Guild;
            InitNotify();
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // Any non-int argument, null included, falls back to the first tab.
            if (obj is int)
            {
                _tab.SelectIndex = (int)obj;
            }
            else
            {
                _tab.SelectIndex = 0;
            }
        }

        public override void Start()
        {

        }

        private void InitNotify()
        {
            ShowRedNotify(_tab.GetTabTarget(0), 10008);
        }
        private void OnSelectChanged(int index)
        {
            if (index == GuildTaskPanelFlag.Guild)
            {
                _guild.gameObject.SetActive(true);
                _guild.Init();
            }
        }
        public override void OnEnable()
        {
            _tab.OnSelectChanged += OnSelectChanged;
        }

        public override void OnDisable()
        {
            _tab.OnSelectChanged -= OnSelectChanged;
            // Setting -1 clears the selection, so the next Init assigns a fresh index.
            _tab.SelectIndex = -1;
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {
        }
        #region  红点
        /// <summary>
        /// Builds the notify data and shows the widget under a key made from the panel's GameObject
        /// name plus the type. A panel named "GuildTaskPanel" with type 10008 gives
        /// "GuildTaskPanel10008". A null target shows nothing.
        /// </summary>
        private void ShowRedNotify(GameObject target, int type, string typeName = "NotifyRoundTip", int posX = 0, int posY = 0)
        {
            if (target != null)
            {
                NotifyInfo info = new NotifyInfo();
                info.attachObject = target;
                info.offsetX = posX;
                info.offsetY = posY;
                info.type = type;
                UIManager.ShowWidget(typeName, gameObject.name + info.type, info);
            }
        }
        #endregion
    }
    public class GuildTaskPanelFlag
    {
        /// <summary>
        /// Has no initializer, so it reads 0 until assigned; OnSelectChanged compares the tab index
        /// against it.
        /// </summary>
        public static int Guild;
    }
}
