/*
 * Displays one throne log row in a loop scroll list. Awake caches the head icon, the labels and
 * the title and honor anchors by child path. Init takes the ThroneLogData stored under the "info"
 * key of the row's loop info. RefreshUI copies the player's head, name, level, title, honor, like
 * count and occupied time span into those widgets, so Init must run before RefreshUI.
 */
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module {
    public class ThroneLogItem : IGameHotFixLoopItemInterface {
        public Transform transform {
            get { return gameObject.transform; }
        }

        private PlayerHeadIcon PlayerHeadIcon;
        private UILabel nameLabel;
        private UILabel levelLabel;
        private Transform titleExtend;
        private Transform honor;
        private UILabel goodLabel;
        private UILabel timeLabel1;
        private UILabel timeLabel2;
        
        public override void Awake()
        {
            // The child paths must exist under this prefab; Find returns null for a missing path,
            // and the GetComponent call that follows then throws.
            PlayerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("PlayerInfoGroup/headIcon"));
            titleExtend = transform.Find("PlayerInfoGroup/titleExtend");
            honor = transform.Find("PlayerInfoGroup/honor");
            nameLabel = transform.Find("PlayerInfoGroup/_nickNameLabel").GetComponent<UILabel>();
            levelLabel = transform.Find("PlayerInfoGroup/_levelLabel").GetComponent<UILabel>();
            goodLabel = transform.Find("goodLabel").GetComponent<UILabel>();
            timeLabel1 = transform.Find("timeLabel").GetComponent<UILabel>();
            timeLabel2 = transform.Find("time2Label").GetComponent<UILabel>();
        }

        ThroneLogData _data;
        public override void Init(object obj) {
            // The as cast yields null for any other type, and the indexer throws when "info" is
            // absent, so only infos shaped like those ThroneLogPanel.AddShowInfoToDataList builds
            // work here.
            var itemData = obj as HotfixCurrencyLoopBaseInfo;
            _data = itemData.hotfixExtendedDict["info"] as ThroneLogData;
            // Rows cut from the same log share one uid and therefore one object name.
            gameObject.name = itemData.uid.ToString();
        }

        public override void RefreshUI() {
            PlayerHeadIcon.Init(_data.user.headImg, _data.user.headBorder, _data.user.headPath, (byte)HeadIconShowType.OTHERS_SHOW);
            nameLabel.text = _data.user.nickName;
            levelLabel.text = _data.user.level.ToString();
            UIUtil.AddTitle(titleExtend, _data.user.titleId, false, 2, 1);
            UIUtil.AddHonor(honor, _data.user.honorId, false, 2, 1);
            timeLabel1.text =$"{TimeUtil.ToServerLocalDateTime(_data.startTime).ToString("yyyy-MM-dd HH:mm:ss")}---{TimeUtil.ToServerLocalDateTime(_data.endTime).ToString("yyyy-MM-dd HH:mm:ss")}";
            // The duration uses TimeSpan's default format: a 10:00:00 to 12:30:00 piece shows
            // 02:30:00, and a span longer than a day gets a leading day count such as 1.02:00:00.
            timeLabel2.text = (TimeUtil.ToServerLocalDateTime(_data.endTime)-TimeUtil.ToServerLocalDateTime(_data.startTime)).ToString();
            goodLabel.text = _data.like.ToString();
        }

        public override void OnDestory() {
        }

        public override void OnDisable() {
        }

        public override void OnEnable() {
        }

        public override void OnItemSelected(bool flag) {
        }

        public override void PlayStartTween(float delay, float time) {
        }

        public override void Start() {
        }
    }
}
