/*
 * One of the panel's three throne slots. InitInfo stores the 1-based throne id in _type along with
 * the holder's role id, shows the name and like count, and starts a per-second timer. InitUserInfo
 * fills in the nickname, model, title, honor and head icon from a profile. RefreshTime shows how
 * long the holder has held the throne and picks one of three show states from the handler's
 * Throne_throneLevel thresholds. The like toggle and OnClickGood both read the usage limit of the
 * award Throne_likedAwardId[_type-1].
 */
using UnityEngine;
using System;
using Qingame.Utils;
using Dalnoro.App.ThreeThrone;
using Dalnoro.Enums;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.ThroneNew;
using Dalnoro.Mount;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Award;
using Dalnoro.App.Property;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ThroneItem : IGameHotFixItemInterface
    {
        DateTime startTime;
        private uint _roleId;
        /// <summary>
        /// Read by the panel to match incoming profile replies to this slot.
        /// </summary>
        public uint roleId
        {
            get
            {
                return _roleId;
            }
        }
        /// <summary>
        /// The 1-based throne id, used to index the handler's per-throne arrays with _type-1.
        /// </summary>
        uint _type;
        private UILabel _throneNameLabel;
        private UILabel _timeLabel;
        private UILabel _nameLabel;
        private UILabel _goodLabel;
        private GameObject _checkBtn;
        private GameObject _goodBtn;
        private ToggleButton _goodSelect;
        private UIUnitResView _unitRes;
        private Transform _title;
        private Transform _honor;
        private PlayerHeadIcon playerHeadIcon;
        private ItemSelector _showGroup;
        private GameObject _histroyBtn;
        public override void Awake()
        {
            _throneNameLabel = transform.Find("_throneNameLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("_timeLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("playerInfoGroup/_nameLabel").GetComponent<UILabel>();
            _goodLabel = transform.Find("playerInfoGroup/_goodLabel").GetComponent<UILabel>();
            _checkBtn = transform.Find("_checkBtn").gameObject;
            _goodBtn = transform.Find("playerInfoGroup/goodSp").gameObject;
            _unitRes = transform.Find("roleModel").AddComponent<UIUnitResView>();
            _goodSelect = _goodBtn.GetComponent<ToggleButton>();
            _title = transform.Find("playerInfoGroup/titleExtend");
            _honor = transform.Find("playerInfoGroup/honor");
            _histroyBtn = transform.Find("_historyBtn").gameObject;

            playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("playerInfoGroup/headIcon"));
            // RefreshTime later picks index 0, 1 or 2 in this selector.
            _showGroup = transform.Find("Show").AddComponent<ItemSelector>();
            _showGroup.Init("show", 1);
        }

        public void InitInfo(uint type, uint roleId, string throneName, int goodNumber, DateTime startTime)
        {
            _type = type;
            _roleId = roleId;
            // The toggle is cleared here, and RefreshGood sets it again only if the like award is
            // used up; RefreshGood itself never clears it.
            _goodSelect.selected = false;
           _throneNameLabel.text = throneName;
            _goodLabel.text = goodNumber.ToString();
            this.startTime = startTime;
            // Removing before adding leaves a single RefreshTime registration when InitInfo runs
            // again for a new holder.
            Tick.RemoveSecondsInvoke(RefreshTime);
            Tick.AddSecondsInvoke(RefreshTime);
            // The Anim child is optional. It is hidden on every init and shown only by
            // RefreshGood(true).
            if (transform.Find("Anim")!=null)
            {
                transform.Find("Anim").gameObject.SetActive(false);
            }
            RefreshTime();
            RefreshGood();
        }

        public void RefreshGood(bool play=false)
        {
            if (play&&transform.Find("Anim")!=null)
            {
                transform.Find("Anim").gameObject.SetActive(true);
            }
            uint awardId= ThroneNewManager.curHandler.Throne_likedAwardId[_type-1];
            int limitCount;
            bool isLimit;
            // The toggle shows as liked only when the award is limited and its use count has
            // reached the limit. For example, a limit of 1 and 1 use selects it; an award with no
            // limit leaves it unchanged.
            limitCount = AwardManager.GetAwardIsLimit(awardId,out isLimit);
            if (isLimit)
            {
               int times= AwardManager.GetTimes(awardId);
                if (isLimit&&limitCount<=times)
                {
                    _goodSelect.selected = true;
                    return;
                }
            }
            
            
        }
        public void InitUserInfo(UserInfo info)
        {
            _nameLabel.text = info.nickName;

            // For robots the model comes from the handler's Throne_roleModel entry for this
            // throne, with a bounds check on _type. For real players it comes from the ShowSkinId
            // entry in passHotData. A zero id or an unknown skin clears the model view.
            if (ProjectSetting.IsRobot(info.userId))
            {
                uint skinId = 0;
                if (_type > 0 && _type <= ThroneNewManager.curHandler.Throne_roleModel.Length)
                {
                    skinId = ThroneNewManager.curHandler.Throne_roleModel[_type - 1];

                }
                if (skinId != 0)
                {
                    SkinDefinition sDefineion = SkinDefined.GetInstance().GetDefinition(skinId);
                    if (sDefineion != null)
                    {
                        _unitRes.sortingOrderOffset = 2;
                        _unitRes.Init(sDefineion.modelId, 70f);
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
            }
            else
            {
                // The head level label is set only for real players.
                playerHeadIcon.levelLabel = info.level.ToString();
                string id;
                info.passHotData.TryGetValue("ShowSkinId", out id);
                uint modelId = StringExtend.ToUInt32(id);
                if (modelId != 0)
                {
                    SkinDefinition sDefineion = SkinDefined.GetInstance().GetDefinition(modelId);
                    if (sDefineion != null)
                    {
                        _unitRes.sortingOrderOffset = 2;
                        _unitRes.Init(sDefineion.modelId, 70f);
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
            }

            // Title and honor ids are read from passHotData for robots and players alike.
            string title;
            info.passHotData.TryGetValue("TitleId", out title);
            UIUtil.AddTitle(_title, StringExtend.ToUInt32(title), false, 2, 1);
            string honor;
            info.passHotData.TryGetValue("HonorId", out honor);
            HotfixUIUtil.AddHonor(_honor, StringExtend.ToUInt32(honor), false, 2, 1);
            playerHeadIcon.Init(info.headId, info.headBorderId, info.headPath, 1);
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // OnEnable does not register the timer again, so after a disable the time label only
            // starts updating at the next InitInfo.
            Tick.RemoveSecondsInvoke(RefreshTime);
            UIEventListener.Get(_checkBtn).onClick -= OnClickCheck;
            UIEventListener.Get(_goodBtn).onClick -= OnClickGood;
            UIEventListener.Get(_histroyBtn).onClick -= OnClickHistroy;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_checkBtn).onClick += OnClickCheck;
            UIEventListener.Get(_goodBtn).onClick += OnClickGood;
            UIEventListener.Get(_histroyBtn).onClick += OnClickHistroy;
        }
        public void RefreshTime()
        {
            DateTime endTime;

            // During the fight, the elapsed time runs up to the current server time. After PkEnd
            // it is measured to the handler's _fightEndTime, so the label stops changing.
            if (ThroneNewManager.curHandler.GetState() != (int)ThreeThroneState.PkEnd)
            {
                endTime = TimeManager.GetServerLocalDateTime();
            }
            else
            {
                endTime = ThroneNewManager.curHandler._fightEndTime;
            }

            TimeSpan showTime = endTime - startTime;
            _timeLabel.text = TimeUtil.GetFullOffsetString((int)showTime.TotalSeconds);
            // The thresholds are checked from highest to lowest. With illustrative values
            // Throne_throneLevel[1] = 3600 and [2] = 7200, a hold of 5000 seconds selects index 1,
            // and 8000 seconds selects index 2.
            if (showTime.TotalSeconds > ThroneNewManager.curHandler.Throne_throneLevel[2])
            {
                _showGroup.SelectIndex = 2;
            }
            else if (showTime.TotalSeconds > ThroneNewManager.curHandler.Throne_throneLevel[1])
            {
                _showGroup.SelectIndex = 1;
            }
            else
            {
                _showGroup.SelectIndex = 0;
            }

        }


        private void OnClickHistroy(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneLogPanel,_type);
        }

        public void OnClickCheck(GameObject btn)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneDetailPanel,_type);
        }

        public void OnClickGood(GameObject btn)
        {
            // Only throne ids 1 to 3 index the like-award array; any other value is logged and
            // nothing is sent.
            if (_type>0&&_type<=3)
            {
                uint awardId = ThroneNewManager.curHandler.Throne_likedAwardId[_type - 1];
                int limitCount;
                bool isLimit;
                limitCount = AwardManager.GetAwardIsLimit(awardId, out isLimit);
                // A like request is sent only for a limited award whose count has not been
                // reached; an unlimited award sends nothing.
                if (isLimit)
                {
                    int times = AwardManager.GetTimes(awardId);
                    if (isLimit && limitCount <= times)
                    {
                        return;
                    }
                    ThroneNewManager.curHandler.ReqGood(_type);
                }
            }
            else
            {
                UnityEngine.Debug.LogError("_type"+_type);
            }
        }

        /// <summary>
        /// Called by the panel's OnGoodBack with the handler's updated like count for this throne.
        /// </summary>
        public void RefreshLikeNumber(uint like)
        {
            _goodLabel.text = like.ToString();
        }
    }
}
