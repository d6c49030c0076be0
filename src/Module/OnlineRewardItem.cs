/*
 * Shows one online-time reward in a list as an icon. It marks whether the reward can be claimed,
 * whether it is the current reward, and whether it has been claimed, and it sends the claim
 * request on click. Init binds the item to its reward definition and calls RefreshUI, which
 * re-reads activity state from ActivityManager and re-hooks the click handler. OnDisable unhooks
 * the handler and drops the tooltip registration.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    // 在线奖励
    class OnlineRewardItem : IGameHotFixListItemInterface
    {
        public CommonIcon             _ItemIcon;

        public GameObject             _canGeted;
        public GameObject             _canGetedLabel;

        /// <summary>
        /// Re-fetched in RefreshUI; OnClickItem uses it only to check whether the activity is open.
        /// </summary>
        private ActivityInfo          _activityInfo;          //  活动信息

        private ActivityOnlineTimeDefinition  _def;           //  奖励定义

        /// <summary>
        /// Guards the one-time creation of the CommonIcon so a reused list item does not add a
        /// second component.
        /// </summary>
        private bool                  _isInit = false;

        public override void Awake()
        {
            _canGeted       = transform.Find("Select").gameObject;
            _canGetedLabel  = transform.Find("Select/Lingqu").gameObject;
        }

        public override void OnDestory()
        {
            UIEventListener.Get(_ItemIcon.gameObject).onClick += OnClickItem;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_ItemIcon.gameObject).onClick -= OnClickItem;

            TipsManager.UnRegister(_ItemIcon.gameObject);
        }

        public override void OnEnable()
        {
         
        }

        public override void Init(object data)
        {
            base.Init(data);

            if (!_isInit)
            {
                _ItemIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon"));

                _isInit = true;
            }

            // Read from the inherited info member after base.Init; the activity info is then
            // looked up by the definition's id.
            _def            = info as ActivityOnlineTimeDefinition;
            _activityInfo   = ActivityManager.GetActivityInfo(_def.id);

            RefreshUI();
        }

        public override void RefreshUI()
        {
            // 因为初始化前，有可能活动已经开启了
            if (_def != null && _def.getList.Count > 0)
            {
                // 信息保存为最新的
                _activityInfo = ActivityManager.GetActivityInfo(_def.id);

                AwardInfoDefinition getAward = _def.getList[0];
                UIUtil.UpdateIconShow(_ItemIcon, getAward.id, getAward.type, getAward.count, false, _ItemIcon.gameObject);

                bool isCanGet     = ActivityManager.activityOnlineTimeHandler.IsCanGet(_activityInfo, _def);                // 可领取
                bool isGetOver    = ActivityManager.IsGetAwardOver(_def);                                                    // 领取完成

                ActivityInfo tempActivityInfo;
                var onlingDef     = ActivityManager.activityOnlineTimeHandler.GetOnlineDef(out tempActivityInfo);

                _canGeted.SetActive(isCanGet);
                // Compared by reference, so the label shows only on the item whose definition is
                // the handler's current online reward.
                _canGetedLabel.SetActive(onlingDef == _def);

                _ItemIcon.isSelect = isGetOver;

                // Removing before adding keeps a single subscription however many times RefreshUI
                // runs.
                UIEventListener.Get(_ItemIcon.gameObject).onClick -= OnClickItem;
                UIEventListener.Get(_ItemIcon.gameObject).onClick += OnClickItem;
            }
        }

        public void OnClickItem(GameObject gameObject)
        {
            // The claim is for the handler's current online reward, not necessarily this item's
            // _def, so clicking any item in an open activity requests whichever reward is due now
            // if it can be taken.
            if (ActivityManager.GetActivityOpenState(_activityInfo) == ActivityOpenState.Open)
            {
                ActivityInfo inf;
                var def     = ActivityManager.activityOnlineTimeHandler.GetOnlineDef(out inf);
                if (ActivityManager.activityOnlineTimeHandler.IsCanGet(inf, def))
                {
                    ActivityManager.ReqGetActivityAward(def.id, def.subId);
                }
            }
        }

        public override void Start()
        {

        }
    }
}
