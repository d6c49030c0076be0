/*
 * Shows the player's progress toward the cost of gacha definition 4 and lets them draw once.
 * InitPower reads the definition, counts the owned cost item and fills the bar and label. It runs
 * on Init and again after every hero lottery completes. The OK button checks the points first and
 * then the VIP level, and only when both pass does it send one draw request and close the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Gacha;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.App.Misc;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Enums;

namespace Dalnoro.Module {
    public class ScoreGachaNewPanel : IGameHotFixPanelInterface {
        private GameObject _scoreGachaBtn;
        private GameObject _closeScoreBtn;
        private UIProgressBar _progressBar;
        private UILabel _barLabel;
        private UILabel _desLabel;

        public override void Awake() {
            _closeScoreBtn = transform.Find("CloseButton").gameObject;
            _progressBar = transform.Find("ProgressBar").GetComponent<UIProgressBar>();
            _barLabel = transform.Find("ProgressBar/Label").GetComponent<UILabel>();
            _scoreGachaBtn = transform.Find("OkButton").gameObject;
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false) {
            InitPower();
        }

        /// <summary>
        /// Example: 30 owned with costNum1 120 gives a bar value of 0.25 and the label "30/120".
        /// Because max is a float, the division is floating-point, so a costNum1 of 0 yields
        /// Infinity, or NaN when nothing is owned.
        /// </summary>
        private void InitPower() {
            GachaDefinition def = GachaDefined.GetInstance().GetGachaDefinition((byte)4);
            _desLabel.text = def.des;
            long curNum = ItemManager.GetItemCount(def.costItem);
            float max = (float)def.costNum1;
            _progressBar.value = curNum / max;
            _barLabel.text = curNum + "/" + max;
        }

        public override void OnClose(GameObject button = null) {

        }

        public override void OnDestory() {

        }

        /// <summary>
        /// Pairs with OnEnable so the static lottery event does not keep calling a hidden panel.
        /// </summary>
        public override void OnDisable() {
            GachaManager.OnLotteryHeroComplete -= OnGachaHeroComplete;
            UIEventListener.Get(_scoreGachaBtn).onClick -= OnClickScoreGacha;
        }

        public override void OnEnable() {
            GachaManager.OnLotteryHeroComplete += OnGachaHeroComplete;
            UIEventListener.Get(_scoreGachaBtn).onClick += OnClickScoreGacha;
        }

        /// <summary>
        /// All three arguments are ignored; any completed lottery triggers a fresh read of the
        /// count.
        /// </summary>
        private void OnGachaHeroComplete(byte type, int times, List<GachaResultItemInfo> getList) {
            InitPower();
        }

        public override void Start() {

        }

        /// <summary>
        /// Reads the definition and count again at click time instead of relying on the bar.
        /// Example: with enough points, vipLimit 3 and vipLevel 2, no request is sent and the tip
        /// shows 3.
        /// </summary>
        private void OnClickScoreGacha(GameObject go) {
            GachaDefinition def = GachaDefined.GetInstance().GetGachaDefinition((byte)4);
            long curNum = ItemManager.GetItemCount(def.costItem);
            float max = def.costNum1;

            if (curNum >= max) {
                byte vipLimit = GachaDefined.GetInstance().GetGachaDefinition(
                    (byte)4).vipLimit;
                if (UserManager.vipLevel >= vipLimit) {
                    GachaManager.RequestHeroToServer((byte)4, 1);
                    UIManager.HideModule(HotfixUIModuleName.ScoreGachaNewPanel, true);

                } else {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("VIP{0}级可以使用"), vipLimit), 1f);
                }
            } else {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前积分不足")), 1f);
            }
        }
    }
}
