/*
 * Draws one row of the invited-player task list: the current achievement step, its reward icons, a
 * progress bar and a claim button. Init reads the achievement record from the "info" key and the
 * InvitationInfo from the "user" key of the row data, and RefreshUI turns both into the row's
 * state. Reward icons are kept in a cache and reused between refreshes. The claim button requests
 * the reward for the current step, and the look button opens InvitationTaskSubPanel with both
 * objects.
 */
using System;
using Dalnoro.App.Cache;
using Dalnoro.App.Invitation;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class InvitationInfoTaskItem : IGameHotFixLoopItemInterface
    {
        UILabel _desLabel;

        UISprite _getButton;

        GameObject _lookButton;

        UIProgressBar _bar;

        UILabel _proLabel;

        /// <summary>
        /// At most this many reward icons are created per row; rewards beyond this count get no
        /// icon.
        /// </summary>
        int IconMax = 4;

        ListCache<CommonIcon> _icons = new ListCache<CommonIcon>(null);

        GameObject _completeSprite;

        GameObject _lastGet;

        HotfixCurrencyLoopBaseInfo _baseInfo;

        InvitationAchieveInfo _achieveInfo;

        InvitationInfo _invitationInfo;

        UIGrid _grid;

        public override void Awake()
        {
            var tr = gameObject.transform;
            _desLabel = tr.Find("DesLabel").GetComponent<UILabel>();
            _getButton = tr.Find("GetButton").GetComponent<UISprite>();
            _bar = tr.Find("Bar").GetComponent<UIProgressBar>();
            _proLabel = _bar.transform.Find("ProLabel").GetComponent<UILabel>();
            _completeSprite = tr.Find("CompleteSprite").gameObject;
            _lastGet = tr.Find("LastGet").gameObject;
            _grid = tr.Find("Grid").GetComponent<UIGrid>();
            _lookButton = tr.Find("LookButton").gameObject;
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // _invitationInfo is cleared before the data is read, but _achieveInfo is only
            // replaced when an "info" key is present, so it can keep the value from an earlier
            // Init.
            _invitationInfo = null;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.ContainsKey("info"))
            {
                _achieveInfo = _baseInfo.hotfixExtendedDict["info"] as InvitationAchieveInfo;
            }
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.ContainsKey("user"))
            {
                _invitationInfo = _baseInfo.hotfixExtendedDict["user"] as InvitationInfo;
            }
        }

        public override void RefreshUI()
        {
            if (_achieveInfo != null && _invitationInfo != null)
            {
                // The definition shown depends on isDirectGet; a null result leaves the row
                // unchanged.
                var def = _achieveInfo.GetNowDef(_invitationInfo.isDirectGet);
                if (def != null)
                {
                    RefreshIcon(def);
                    _desLabel.text = def.des;
                    bool isMy = _achieveInfo.IsGetMy(def);
                    bool isLast = _achieveInfo.IsGetLast(def);
                    bool isOver = _achieveInfo.posList.IndexOf(def.id) != -1;
                    // Neither flag set hides both markers. IsGetMy alone shows the complete
                    // sprite. With IsGetLast, the complete sprite shows when the definition id is
                    // in posList, and the last-get marker shows otherwise.
                    bool isGetOver = isMy || isLast;
                    if (!isGetOver)
                    {
                        _completeSprite.SetActive(false);
                        _lastGet.SetActive(false);
                    }
                    else if (isLast)
                    {
                        if (isOver)
                        {
                            _lastGet.SetActive(false);
                            _completeSprite.SetActive(true);
                        }
                        else
                        {
                            _lastGet.SetActive(isLast);
                            _completeSprite.SetActive(false);
                        }
                    }
                    else
                    {
                        _lastGet.SetActive(false);
                        _completeSprite.SetActive(true);
                    }
                    // The claim button appears only while neither flag is set. It stays grayed
                    // until step reaches stepMax, unless isDirectGet is set.
                    _getButton.gameObject.SetActive(!isGetOver);
                    if (_achieveInfo.step >= def.stepMax || _invitationInfo.isDirectGet)
                    {
                        _getButton.SetGray(false);
                    }
                    else
                    {
                        _getButton.SetGray(true);
                    }
                    // The step is clamped for display, so step 12 with stepMax 10 shows 10/10 and
                    // a full bar.
                    uint nowNum = _achieveInfo.step;
                    if (nowNum > def.stepMax)
                    {
                        nowNum = def.stepMax;
                    }
                    _bar.value = (float)nowNum / def.stepMax;
                    _proLabel.text = nowNum.ToString() + "/" + def.stepMax.ToString();
                }
            }
        }

        /// <summary>
        /// Builds reward entries from the definition's inviteType, inviteId and inviteNum values
        /// and assigns them to icons in order. Cached icons are reactivated first, and new ones are
        /// created under the grid until IconMax is reached. Icons beyond the reward count are
        /// hidden, so 6 rewards with IconMax 4 show only the first 4.
        /// </summary>
        void RefreshIcon(AchieveDefinition def)
        {
            string inviteId;
            string inviteType;
            string inviteNum;
            def.passHotData.TryGetValue("inviteType", out inviteType);
            def.passHotData.TryGetValue("inviteId", out inviteId);
            def.passHotData.TryGetValue("inviteNum", out inviteNum);
            ActivityItemList rewards = new ActivityItemList(inviteType, inviteId, inviteNum);
            for (int i = 0; i < rewards.list.Count; i++)
            {
                CommonIcon ico = null;
                if (i < _icons.Count)
                {
                    _icons[i].gameObject.SetActive(true);
                    ico = _icons[i];
                }
                else if (_icons.Count < IconMax)
                {
                    ico = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                    _icons.Add(ico);
                }
                if (ico != null)
                {
                    AwardInfoDefinition icoDef = rewards.list[i];
                    // Here _icons[i] is the same object as ico, since a new icon is only added
                    // when the cache holds exactly i icons.
                    UIUtil.UpdateIconShow(ico, icoDef.id, icoDef.type, icoDef.count, false, _icons[i].gameObject);
                    ico.AddComponent<UIDragScrollView>();
                    ico.SetSize(90, 90, false);
                }
            }
            for (int i = rewards.list.Count; i < _icons.Count; i++)
            {
                _icons[i].gameObject.SetActive(false);
            }
            // The grid is laid out again after icons were shown or hidden.
            _grid.Reposition();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Detaches the handlers attached in OnEnable, so each stays attached once per enable.
            UIEventListener.Get(_getButton.gameObject).onClick -= OnGetClick;
            UIEventListener.Get(_lookButton.gameObject).onClick -= OnLookClick;
            _icons.OnDisable();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_getButton.gameObject).onClick += OnGetClick;
            UIEventListener.Get(_lookButton.gameObject).onClick += OnLookClick;
        }

        void OnLookClick(GameObject go)
        {
            if (_achieveInfo != null && _invitationInfo != null)
            {
                UIManager.ShowModule("InvitationTaskSubPanel", new object[] { _invitationInfo, _achieveInfo });
            }
        }

        void OnGetClick(GameObject go)
        {
            if (_achieveInfo != null && _invitationInfo != null)
            {
                // The reward is requested only for a step that is neither collected nor null, and
                // that is complete or allowed by isDirectGet. Unlike the panel's claim, it sends a
                // pay of 0 and the single definition id.
                var def = _achieveInfo.GetNowDef(_invitationInfo.isDirectGet);
                bool isGet = _achieveInfo.IsGet(def);
                if (def != null && !isGet)
                {
                    if (_achieveInfo.step >= def.stepMax || _invitationInfo.isDirectGet)
                    {
                        InvitationManager.ReqGetAward(_achieveInfo.userId, 0, new uint[] { def.id });
                    }
                }
            }
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void Start()
        {
        }
    }
}
