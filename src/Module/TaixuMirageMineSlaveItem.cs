/*
 * Fills one slave slot of the mine: an empty placeholder when Info is null, or otherwise the
 * slave's nickname, skin model, remaining time and per-hour outputs. Init stores the info and the
 * slot index. For a real user whose data is not cached, it requests the user info and stops, and
 * UserManager_OnUserInfoResult finishes the draw once a result with the same userId arrives. Robot
 * entries fill themselves through AddRobotInfo. SecondsUpdate redraws the remaining time on a Tick
 * seconds callback held between OnEnable and OnDisable, and clicking an empty slot opens the fight
 * list for that slot.
 */
using Qingame.Utils;
namespace Dalnoro.Module
{
    using UnityEngine;
    using UI;
    using Hotfix;
    using App.TaixuMirage;
    using Enums;
    using App.User;
    using Defined;
    using Utils;
    using App.Util;
    using System.Collections.Generic;
    using App.UI;
    using App.Notify;

    class TaixuMirageMineSlaveItem : IGameHotFixItemInterface
    {
        public TaiXuMirageMineSlaveInfo Info;
        /// <summary>
        /// Zero-based position of this slot, passed on by OnClickItem as index + 1.
        /// </summary>
        int index;

        GameObject empty;
        GameObject infoRoot;
        UILabel nicknameLabel;

        UIUnitResView _unitRes;
        GameObject modelRoot;
        UIPanel slaveTag;

        UIGrid outputGrid;
        List<ShowResouceGroup> list = new List<ShowResouceGroup>();

        UILabel timeLabel;
        Transform newEffect;
        public override void Awake()
        {
            empty = transform.Find("Empty").gameObject;
            infoRoot = transform.Find("Info").gameObject;
            nicknameLabel = transform.Find("Info/NicknameLabel").GetComponent<UILabel>();

            modelRoot = transform.Find("Info/Model").gameObject;
            // SlaveTag gets its own UIPanel so RefreshUI can give it order offset 3, apart from
            // the model's sorting offset of 2.
            slaveTag = transform.Find("Info/Model/SlaveTag").GetOrAddHComponent<UIPanel>();
            _unitRes = transform.Find("Info/Model/Model").AddComponent<UIUnitResView>();

            timeLabel = transform.Find("Info/TimeLabel").GetComponent<UILabel>();
            outputGrid = transform.Find("Info/Grid").GetComponent<UIGrid>();
            for (var i = 0; i < outputGrid.transform.childCount; i++)
            {
                ShowResouceGroup group = new ShowResouceGroup(outputGrid.transform.GetChild(i));
                list.Add(group);
            }
            // newEffect is optional. Every use goes through ?. and it starts hidden.
            newEffect=transform.Find("newEffect");
            newEffect?.gameObject.SetActive(false);
        }

        public void Init(TaiXuMirageMineSlaveInfo obj, int idx,bool checkNew=false)
        {
            this.Info = obj;
            this.index = idx;
            // A null entry clears the model and hides the new effect, so a reused slot keeps no
            // leftovers.
            if (this.Info == null)
            {
                empty.SetActive(true);
                infoRoot.SetActive(false);
                _unitRes.Clear();
                newEffect?.gameObject.SetActive(false);
                return;
            }
            // isNew is consumed here by setting it back to false, so the effect shows once for
            // that info object. Without checkNew, the effect keeps whatever state it had.
            if (checkNew)
            {
                if (Info!=null && Info.isNew)
                {
                    Info.isNew = false;
                    newEffect?.gameObject.SetActive(true);
                }
                else
                {
                    newEffect?.gameObject.SetActive(false);
                }
            }
            if (!ProjectSetting.IsRobot(Info.userId))
            {
                var userInfo = UserManager.GetUserCacheInfo(Info.userId);
                // For an uncached user, the slot is left as it was and the info is requested. The
                // draw completes in UserManager_OnUserInfoResult.
                if (userInfo == null)
                {
                    HotUserManager.ReqUserInfo(Info.userId);
                    return;
                }
                this.Info.AddUserInfo(userInfo);
                RefreshUI();
            }
            else
            {
                Info.AddRobotInfo();
                RefreshUI();
            }

        }
        void RefreshUI()
        {
            this.empty.SetActive(false);
            this.infoRoot.SetActive(true);
            UIUtil.UpdatePanelOrder(this.slaveTag, 3);
            this.nicknameLabel.text = Info.nickname;
            // A zero modelId or an unknown skin clears the model instead of showing a stale one.
            if (Info.modelId != 0)
            {
                SkinDefinition def = SkinDefined.GetInstance().GetDefinition(Info.modelId);
                if (def != null)
                {
                    _unitRes.sortingOrderOffset = 2;
                    _unitRes.Init(def.modelId, 70);
                }
                else
                {
                    _unitRes.Clear();
                }
            }
            else
            {
                _unitRes.Clear();
            }
            // Called directly so the time label is filled now rather than on the next Tick
            // callback.
            SecondsUpdate();
            int outputCount = Info.OutputList == null ? 0 : Info.OutputList.Count;
            // Slot i shows output i as a per-hour amount. Slots past the output count are hidden,
            // and a null OutputList hides them all.
            for (var i = 0; i < list.Count; i++)
            {
                ShowResouceGroup group = list[i];
                if (i < outputCount)
                {
                    group.transform.gameObject.SetActive(true);
                    group.SetIcon(Info.OutputList[i].id);
                    group.Show(string.Format(LangDefined.GetText("{0}/小时"), Info.OutputList[i].CountPerHour), string.Empty);
                }
                else
                {
                    group.transform.gameObject.SetActive(false);
                }
            }
        }
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // The click listener sits on the Empty object, so only empty slots respond, and
            // OnClickItem also checks Info.
            UIEventListener.Get(empty).onClick -= OnClickItem;
            Tick.RemoveSecondsInvoke(SecondsUpdate);
            UserManager.OnUserInfoResult -= UserManager_OnUserInfoResult;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(empty).onClick += OnClickItem;
            Tick.AddSecondsInvoke(SecondsUpdate);
            UserManager.OnUserInfoResult += UserManager_OnUserInfoResult;
        }

        /// <summary>
        /// Results for other users are ignored. A match merges the user data into Info and draws
        /// the slot.
        /// </summary>
        void UserManager_OnUserInfoResult(UserInfo obj)
        {
            if (Info != null && obj != null && Info.userId == obj.userId)
            {
                Info.AddUserInfo(obj);
                RefreshUI();
            }
        }

        public override void Start()
        {
        }

        void OnClickItem(GameObject go)
        {
            if (Info == null)
            {
                // The panel receives the 1-based slot number, so the first slot (index 0) passes
                // 1.
                UIManager.ShowModule(HotfixUIModuleName.TaixuMirageMineSlaveFightListPanel, index + 1);
            }
        }

        void SecondsUpdate()
        {
            if (Info != null)
            {
                // The remaining time from the manager is cast to int before ShowTime formats it.
                var dtEpoch = TaiXuMirageMineManager.GetSlaveLeftTime(Info);
                timeLabel.text = TaiXuMirageMineManager.ShowTime((int)dtEpoch);
            }
        }
    }
}
