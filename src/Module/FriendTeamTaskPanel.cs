/*
 * Sets up the friend-team task panel. Awake takes the row prefab from the PrefabMount and attaches
 * a hotfix-backed FriendTeamTaskGroup to the TaskGroup child. It gives the group that prefab and
 * the FriendTeam show type. Init hands all list building to the group.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// 成就界面
    /// </summary>
    public class FriendTeamTaskPanel : IGameHotFixPanelInterface {
        #region 私有变量

        //部件图片
        PrefabMount _prefabMount;
        //item组件
        private FriendTeamTaskGroup group;
        #endregion

        #region 初始化
        public override void Awake()
        {

            _prefabMount = transform.GetComponent<PrefabMount>();
            GameObject taskObject = _prefabMount.GetGameObject("FriendTeamTaskItem");


            // The group is created at runtime by adding a HotfixItem and resolving its panel by
            // hotfix name, then cast to the group type.
            group = transform.Find("TaskGroup").AddComponent<HotfixItem>().InitWithHotfixName("FriendTeamTaskGroup").panel as FriendTeamTaskGroup;
            group.TaskItem = taskObject;



            // The hotfix enum value is cast to the app's AchieveShowType, so the group's type
            // field takes it directly.
            group.type = (AchieveShowType)HotfixAchieveShowType.FriendTeam;
            maskClickClose = false;
        }

        public override void Init(object obj = null, bool isResume = false) {
            // Both arguments are unused; the group rebuilds from its own state.
            group.Init();
        }
        #endregion

        #region 界面框架
        public override void Start()
        {

        }
        public override void OnEnable()
        {

        }
        public override void OnDisable()
        {

        }
        public override void OnClose(GameObject button = null)
        {
          
        }

        public override void OnDestory()
        {

        }
        #endregion
    }
}
