/*
 * Renders one row of the fight log list. Init takes the ImmortalArrayFightLog stored under the
 * "content" key, which ImmortalArraySubAreaPanel.RefreshLogs puts into each
 * HotfixCurrencyLoopBaseInfo, and RefreshUI turns it into two coloured description lines and a
 * time label. Boss entries and player-against-player entries take separate branches. When the
 * defender's name is not yet known, a user info request is sent, and OnRoleInfoResult fills the
 * first line once the matching reply arrives. The replay button stores whether the entry was a
 * boss fight in the static PlayVcrIsBoss before playback starts.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.App.Vcr;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ImmortalArraySubAreaLogItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Hex RGB colours used with GetColorText: red marks the attacker, green the defender, the
        /// score colour marks numbers, and the normal colour wraps each whole line.
        /// </summary>
        public string colorGreen = "12821E";
        public string colorRed = "BE2C2C";
        public string colorNomal = "733826";
        public string colorScore = "CA5C23";
        /// <summary>
        /// 是否打的BOSS
        /// </summary>
        public static bool PlayVcrIsBoss;
        ImmortalArrayFightLog content;
        UILabel _desLabel1;
        UILabel _desLabel2;
        UILabel _timeLabel;
        GameObject _replayBtn;

        Transform transform
        {
            get
            {
                return gameObject.transform;
            }
        }

        private void GenAwake()
        {
            // Children are looked up by exact name, so if one is renamed in the prefab, Find
            // returns null and the chained GetComponent throws.
            this._desLabel1 = transform.Find("_desLabel1").GetComponent<UILabel>();
            this._desLabel2 = transform.Find("_desLabel2").GetComponent<UILabel>();
            this._timeLabel = transform.Find("_timeLabel").GetComponent<UILabel>();
            this._replayBtn = transform.Find("_replayBtn").gameObject;
        }

        public override void Awake()
        {
            GenAwake();
        }

        public override void Init(object obj)
        {
            // The key "content" must match the one the panel writes in RefreshLogs, and the as
            // cast leaves content null if the stored object has another type.
            content = ((HotfixCurrencyLoopBaseInfo)obj).hotfixExtendedDict["content"] as ImmortalArrayFightLog;
        }

        public override void RefreshUI()
        {
            string strColorName;
            string severName;
            string timeStr;

            // Boss entries show the damage dealt and the camp score, then return early, so they
            // never look up a defender or check isWin.
            if (content.isBoss)
            {
                strColorName = GetColorText(colorRed, content.attacker.nickName);
                severName = GetColorText(colorScore, content.damage.ToString());
                _desLabel1.text = GetColorText(colorNomal, string.Format(LangDefined.GetText("{0} 进攻 BOSS 造成伤害 {1}"), strColorName, severName));

                string scoreStr = GetColorText(colorScore,content.campScore.ToString());
                _desLabel2.text = GetColorText(colorNomal,string.Format(LangDefined.GetText("获得阵营分{0}"), scoreStr));
                timeStr = content.time.ToString();
                this._timeLabel.text = timeStr;
                return;
            }

            string attackerName = GetColorText(colorRed,content.attacker.nickName);

            // The defender name comes from the first source available: the log's own target, then
            // the local user cache by roleId, and otherwise a server request whose answer arrives
            // in OnRoleInfoResult.
            if (this.content.target != null)
            {
                string targetName = GetColorText(colorGreen, content.target.nickName);
                _desLabel1.text = GetColorText(colorNomal, string.Format(LangDefined.GetText("{0} 进攻 {1}"), attackerName, targetName));
            }
            else if (UserManager.GetUserCacheInfo(this.content.roleId) != null)
            {
                string targetName = GetColorText(colorGreen, UserManager.GetUserCacheInfo(this.content.roleId).nickName);
                _desLabel1.text = GetColorText(colorNomal, string.Format(LangDefined.GetText("{0} 进攻 {1}"), attackerName, targetName));
            }
            else
            {
                HotUserManager.ReqUserInfo(this.content.roleId);
            }

            if(content.isWin)
            {
                string scoreStr = GetColorText(colorScore, content.campScore.ToString());
                _desLabel2.text = GetColorText(colorNomal, string.Format(LangDefined.GetText("获得阵营分{0}"), scoreStr));
            }
            else
            {
                _desLabel2.text = GetColorText(colorNomal, LangDefined.GetText("失败"));
            }
            
            timeStr = content.time.ToString();
            this._timeLabel.text = timeStr;
        }


        public override void OnDestory()
        { }

        public override void OnItemSelected(bool flag)
        { }

        public override void PlayStartTween(float delay, float time)
        { }

        public override void Start()
        { }

        public override void OnEnable()
        {
            // Subscribed while enabled and removed in OnDisable, so a hidden row stops reacting to
            // user info replies and button clicks.
            UserManager.OnUserInfoResult += OnRoleInfoResult;
            UIEventListener.Get(_replayBtn).onClick += OnClickReplayBtn;
        }

        public override void OnDisable()
        {
            UserManager.OnUserInfoResult -= OnRoleInfoResult;
            UIEventListener.Get(_replayBtn).onClick -= OnClickReplayBtn;
        }

        private void OnClickReplayBtn(GameObject go)
        {
            // Set before playback starts, because it is a public static that code reached from the
            // replay can read to tell a boss fight from a player fight.
            PlayVcrIsBoss = content.isBoss;
            VcrManager.PlayVcrList(content.vcr, 203);
        }

        private void OnRoleInfoResult(UserInfo obj)
        {
            // Replies for every user come through this shared event, so only the reply matching
            // this row's roleId rewrites the first line.
            if (obj.userId == content.roleId)
            {
                string strColorName = GetColorText(colorRed, content.attacker.nickName);
                string severName = GetColorText(colorGreen, obj.nickName);
                _desLabel1.text = GetColorText(colorNomal, string.Format(LangDefined.GetText("{0} 进攻 {1}"), strColorName, severName));
            }
        }

        /// <summary>
        /// 获取带颜色的文字
        /// </summary>
        public string GetColorText(string color, string content)
        {
            // Wraps text in NGUI colour markup; for example, GetColorText("BE2C2C", "abc") returns
            // "[c][BE2C2C]abc[-][/c]".
            return string.Format("[c][{0}]{1}[-][/c]", color, content);
        }
    }
}
