/*
 * Displays the character model standing on one throne seat in the panel's scrolling row. Refresh
 * stores the seat and its occupant's role id, then picks a skin. Robots get the skin listed for
 * the seat in the current handler's Throne_roleModel, while real players use the ShowSkinId stored
 * in their cached user info. When a player is not cached yet, a request is sent instead. The
 * OnUserInfoResult subscription, held while the item is enabled, redraws the model once the
 * matching reply arrives. SetGray dims the model and sets the toggle for seats that are not
 * selected.
 */
using UnityEngine;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// 可滚动的 每个item
    /// </summary>
    public class SixThoneShowItem : IGameHotFixItemInterface
    {
        public UIUnitResView modelShow;

        #region 变量

        int _pos;

        public int Pos { get { return _pos; } }

        ToggleButton toggleButton;

        public Color dark = new Color(0.9f, 0.9f, 0.9f, 1f);


        /// <summary>
        /// Kept so that user info replies can be matched to this seat's occupant.
        /// </summary>
        uint _roleId;

        #endregion
        #region 必要的生命周期

        public override void Awake()
        {
            // The model view is attached here with AddComponent rather than looked up.
            modelShow = transform.Find("Scale/_model").AddComponent<UIUnitResView>();
            toggleButton = transform.GetComponent<ToggleButton>();
        }

        #endregion
        public void Refresh(int pos)
        {
            _pos = pos;
            // Seat data is read from curSixThroneHandler, while the robot skin table below is read
            // from curHandler.
            ThroneData data = ThroneNewManager.curSixThroneHandler.GetData(pos);
            _roleId = data.roleId;
            if (ProjectSetting.IsRobot(data.roleId))
            {
                uint skinId = 0;

                // Seats are 1-based and the table is 0-based, so seat 1 reads index 0. A seat of
                // 0, or one past the table length (for example seat 7 with a table of 6), leaves
                // skinId at 0, and the model is cleared.
                if (_pos > 0 && _pos <= ThroneNewManager.curHandler.Throne_roleModel.Length)
                {
                    skinId = ThroneNewManager.curHandler.Throne_roleModel[_pos - 1];
                }

                // A skin of 0 or an unknown skin clears the model, so a previous occupant's model
                // does not stay on screen.
                if (skinId != 0)
                {
                    SkinDefinition skinDef = SkinDefined.GetInstance().GetDefinition(skinId);


                    if (skinDef != null)
                    {
                        // The sorting offset is set before Init. The player path below uses the
                        // same offset and second argument.
                        modelShow.sortingOrderOffset = 2;
                        modelShow.Init(skinDef.modelId, 70);
                    }
                    else
                    {
                        modelShow.Clear();
                    }
                }
                else
                {
                    modelShow.Clear();
                }
            }
            else
            {
                //先试图拿是否 之前组件中有该数据

                UserInfo userInfo = UserManager.GetUserCacheInfo(data.roleId);

                if (userInfo != null)
                {
                    RefreshModelInfo(userInfo);
                }
                else
                {
                    // The model is left unchanged here. OnGetUserInfo draws it when a reply
                    // carrying this role id comes back.
                    HotUserManager.ReqUserInfo(data.roleId);
                }

            }
        }


        public void RefreshModelInfo(UserInfo info)
        {
            //先试图拿是否 之前组件中有该数据
            if (!ProjectSetting.IsRobot(info.userId))
            {
                if (info != null)
                {

                    // The skin id is stored as a string under the ShowSkinId key of passHotData
                    // and is converted before the zero check.
                    info.passHotData.TryGetValue("ShowSkinId", out string skinIdStr);
                    uint skinId = skinIdStr.ToUInt32();


                    if (skinId != 0)
                    {
                        SkinDefinition skinDef = SkinDefined.GetInstance().GetDefinition(skinId);


                        if (skinDef != null)
                        {
                            modelShow.sortingOrderOffset = 2;
                            modelShow.Init(skinDef.modelId, 70);
                        }
                        else
                        {
                            modelShow.Clear();
                        }
                    }
                    else
                    {
                        modelShow.Clear();
                    }

                }
            }
        }

        public void RefreshToggle()
        {
            // Hides the whole toggle object rather than changing its selection.
            toggleButton.gameObject.SetActive(false);
        }
        public override void OnDestory()
        {

        }

        public override void Start()
        {

        }
        public override void OnEnable()
        {
            // Subscribed only while enabled, so replies that arrive while the item is hidden are
            // not applied until a later Refresh reads the cache or requests again.
            UserManager.OnUserInfoResult += OnGetUserInfo;
        }

        public override void OnDisable()
        {
            UserManager.OnUserInfoResult -= OnGetUserInfo;
        }

        private void OnGetUserInfo(UserInfo obj)
        {
            // Replies for every user arrive here, and only the one for this seat's occupant
            // redraws the model.
            if (_roleId == obj.userId)
            {
                RefreshModelInfo(obj);
            }
        }



        public void SetGray(bool v)
        {
            // Selection is the inverse of gray, so the highlighted seat is drawn in color and
            // marked selected.
            HotUIUnitResView.SetGray(modelShow, v);
            toggleButton.selected = !v;
        }
    }
}
