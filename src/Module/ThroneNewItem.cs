/*
 * Drives one throne slot: the occupant's name, model, title, honor and head icon, the like count
 * and like state, how long the throne has been held, and the player's rank. InitInfo sets the
 * position and occupant and starts a per-second RefreshTime that picks one of three show stages
 * from the time held; InitUserInfo fills in the profile once it is known. A like is sent through
 * the handler only while the liked award still has uses left, and the panel pushes the new counts
 * back through RefreshLikeNumber and RefreshGood. The rank shows only on the slot matching the
 * handler's _matchPos and updates on CurRankChange.
 */
using System;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.Loader;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ThroneNewItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// The panel matches incoming user info against this id to find which slot to update.
        /// </summary>
        public uint roleId
        {
            get { return _roleId; }
        }

        private DateTime startTime;
        private uint _roleId;
        /// <summary>
        /// Throne position 1 to 3, set by InitInfo; the handler arrays are indexed with _type - 1,
        /// so InitInfo must run before RefreshGood or the robot model lookup.
        /// </summary>
        private uint _type;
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
        private GameObject _rankBtn;
        private UILabel _curRankLabel;

        public override void Awake()
        {
            _throneNameLabel = transform.Find("_throneNameLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("CommonInfo/_timeLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("CommonInfo/playerInfoGroup/_nameLabel").GetComponent<UILabel>();
            _goodLabel = transform.Find("CommonInfo/playerInfoGroup/_goodLabel").GetComponent<UILabel>();
            _checkBtn = transform.Find("CommonInfo/_checkBtn").gameObject;
            _goodBtn = transform.Find("CommonInfo/playerInfoGroup/goodSp").gameObject;
            _unitRes=transform.Find("CommonInfo/roleModel").AddComponent<UIUnitResView>();
            // A selected toggle marks the like for this throne as used up.
            _goodSelect=_goodBtn.GetComponent<ToggleButton>();

            _title = transform.Find("CommonInfo/playerInfoGroup/titleExtend");
            _honor = transform.Find("CommonInfo/playerInfoGroup/honor");

            _histroyBtn = transform.Find("CommonInfo/_historyBtn").gameObject;
            
            playerHeadIcon = transform.Find("CommonInfo/playerInfoGroup/headIcon").AddUIComponent<PlayerHeadIcon>();

            // Select index 0, 1 or 2 is the show stage chosen from how long the throne has been
            // held.
            _showGroup = transform.Find("Show").AddComponent<ItemSelector>();
            _showGroup.Init("show");

            _rankBtn = transform.Find("CommonInfo/_rankBtn").gameObject;
            _curRankLabel = transform.Find("CommonInfo/playerInfoGroup/_rankLabel").GetComponent<UILabel>();
            _histroyBtn.gameObject.SetActive(false);
            
        }

        public void InitInfo(uint pos, uint roleId, string throneName, int goodNumber, DateTime startTime)
        {
            _type = pos;
            _roleId = roleId;
            // Cleared here because RefreshGood only ever sets it to true, so a reused item would
            // otherwise keep an earlier used-up state.
            _goodSelect.selected = false;
            _throneNameLabel.text = throneName;
            _goodLabel.text =goodNumber.ToString();
            
            this.startTime = startTime;
            
            
            
            
            // Removing before adding keeps repeated InitInfo calls, one per panel redraw, from
            // stacking several per-second callbacks.
            Tick.RemoveSecondsInvoke(RefreshTime);
            Tick.AddSecondsInvoke(RefreshTime);
            // The Anim child is optional; it is hidden on each init and shown only by
            // RefreshGood(true).
            if (transform.Find("Anim")!=null)
            {
                transform.Find("Anim").gameObject.SetActive(false);
            }

            RefreshTime();
            RefreshGood();
            // Only the position the player matched into shows a rank; the others read as unranked.
            if (ThroneNewManager.curHandler._matchPos != pos)
            {
                _curRankLabel.text =  LangDefined.GetText("未上榜");
            }
            else
            {
                RefreshRank();
            }
        }

        private void RefreshRank()
        {
            uint rank = ThroneNewManager.curHandler._rank;
            // A rank of 0 counts as unranked even on the matched position.
            if (ThroneNewManager.curHandler._matchPos != _type || rank == 0)
            {
                _curRankLabel.text = LangDefined.GetText("未上榜");
                return;
            }
            _curRankLabel.text = rank.ToString();
        }

        public void RefreshGood(bool play=false)
        {
            if (play&&transform.Find("Anim")!=null)
            {
                transform.Find("Anim").gameObject.SetActive(true);
            }
            // The award id per throne comes from the handler's Throne_likedAwardId at position
            // minus one.
            uint _awardId = ThroneNewManager.curHandler.Throne_likedAwardId[(int)_type-1];
            int limitTime = AwardManager.GetAwardIsLimit(_awardId, out var isLimit);
            // Marked as used up only when the award has a limit and the times used have reached
            // it, e.g. a limit of 1 with 1 use is selected, while 0 uses leaves it as is.
            if (isLimit)
            {
                int times = AwardManager.GetTimes(_awardId);
                if (isLimit&&limitTime <= times)
                {
                    _goodSelect.selected = true;
                }
            }
        }

        public void InitUserInfo(UserInfo info)
        {
            _nameLabel.text = info.nickName;
            
            
            // Robots take their model from the handler's Throne_roleModel for this position; real
            // players take it from the ShowSkinId entry in their passHotData.
            if (ProjectSetting.IsRobot(info.userId))
            {
                uint skinId = 0;
                // A position outside the array leaves skinId at 0, which clears the model view.
                if (_type>0 && _type<=ThroneNewManager.curHandler.Throne_roleModel.Length)
                {
                    skinId = ThroneNewManager.curHandler.Throne_roleModel[_type - 1];

                }
                if (skinId!=0)
                {
                    SkinDefinition define = SkinDefined.GetInstance().GetDefinition(skinId);
                    if (define!=null)
                    {
                        // The sorting offset is set before Init, the same way in both branches.
                        _unitRes.sortingOrderOffset = 2;
                        _unitRes.Init(define.modelId, 70);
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
                // The level label is filled only for real players.
                playerHeadIcon.levelLabel = info.level.ToString();
                info.passHotData.TryGetValue("ShowSkinId", out var _showSkinStr);
                uint skinId = _showSkinStr.ToUInt32();
                // A skin id of 0, or one with no skin definition, clears the model instead of
                // showing a stale one.
                if (skinId != 0)
                {
                    SkinDefinition define = SkinDefined.GetInstance().GetDefinition(skinId);

                    if (define != null)
                    {
                        _unitRes.sortingOrderOffset = 2;
                        _unitRes.Init(define.modelId, 70);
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

            // Title, honor and head icon are set for robots and real players alike.
            info.passHotData.TryGetValue("TitleId", out var titleId);
            UIUtil.AddTitle(_title, titleId.ToUInt32(), false, 2, 1);
            info.passHotData.TryGetValue("HonorId", out var honorId);
            HotfixUIUtil.AddHonor(_honor, honorId.ToUInt32(), false, 2, 1);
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
            // Stops the per-second tick started in InitInfo so a hidden item does not keep
            // updating.
            Tick.RemoveSecondsInvoke(RefreshTime);
            UIEventListener.Get(_checkBtn).onClick -= OnClickCheck;
            UIEventListener.Get(_goodBtn).onClick -= OnClickGood;
            UIEventListener.Get(_rankBtn).onClick -= OnClickRankBtn;
            UIEventListener.Get(gameObject).onClick -= OnClickRankBtn;
            
            ThroneNewManager.CurRankChange -= OnRankRefresh2;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_checkBtn).onClick += OnClickCheck;
            UIEventListener.Get(_goodBtn).onClick += OnClickGood;
            UIEventListener.Get(_rankBtn).onClick += OnClickRankBtn;
            // Clicking the item itself does the same as its rank button and opens the match panel
            // for this position.
            UIEventListener.Get(gameObject).onClick += OnClickRankBtn;
            
            ThroneNewManager.CurRankChange += OnRankRefresh2;
        }

        private void OnClickSelf(GameObject go)
        {
            
        }

        public void RefreshTime()
        {
            DateTime currentTime;
            //战斗结束阶段以战斗结束时间计算持续时间
            if (ThroneNewManager.curHandler.GetState() != 4)
            {
                currentTime = TimeManager.GetServerLocalDateTime();
            }
            else
            {
                currentTime = ThroneNewManager.curHandler._fightEndTime;
            }
            // Example: a start of 10:00 and a current time of 11:30 give 5400 seconds held.
            TimeSpan distance = currentTime - startTime;
            _timeLabel.text = TimeUtil.GetFullOffsetString((long)distance.TotalSeconds);
            // Throne_throneLevel[1] and [2] are thresholds in seconds, compared with strict
            // greater-than; with thresholds of 3600 and 86400, 5400 seconds selects stage 1.
            if (distance.TotalSeconds > ThroneNewManager.curHandler.Throne_throneLevel[2])
            {
                _showGroup.SelectIndex = 2;
            }else if (distance.TotalSeconds >ThroneNewManager.curHandler.Throne_throneLevel[1])
            {
                _showGroup.SelectIndex = 1;
            }
            else
            {
                _showGroup.SelectIndex = 0;
            }
        }

        public void OnClickRankBtn(GameObject btn)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneNewMatchPanel,_type);
        }

        private void OnClickHistroy(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneLogPanel,_type);
        }

        public void OnClickCheck(GameObject btn)
        {
            ThroneNewMultiFuncListPanelOpenData data = new ThroneNewMultiFuncListPanelOpenData();
            data.pos = (int)_type;
            data.flag = 0;
            UIManager.ShowModule(HotfixUIModuleName.ThroneNewMultiFuncListPanel,data);
        }

        public void OnClickGood(GameObject btn)
        {
            // Only positions 1 to 3 are accepted; anything else is only logged.
            if (_type>0&&_type<=3)
            {
                uint _awardId = ThroneNewManager.curHandler.likedAwardId[(int)_type-1];
                int limitTime = AwardManager.GetAwardIsLimit(_awardId, out var isLimit);
                // The request is sent only when the award is limited and uses remain, e.g. a limit
                // of 1 with 0 uses calls ReqGood, while an award with no limit sends nothing.
                if (isLimit)
                {
                    int times = AwardManager.GetTimes(_awardId);
                    if (isLimit&&limitTime <= times)
                    {
                        return;
                    }
                    ThroneNewManager.curHandler.ReqGood(_type);
                }
            }
            else
            {
                Debug.LogError("_type"+_type);
            }
        }

        private void OnRankRefresh2()
        {
            RefreshRank();
        }

        /// <summary>
        /// Called by the panel after a like, with the count from the handler's data.
        /// </summary>
        public void RefreshLikeNumber(uint like)
        {
            _goodLabel.text = like.ToString();
        }
    }
}
