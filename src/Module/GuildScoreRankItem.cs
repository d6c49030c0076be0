/*
 * Displays one row of a guild score ranking in a reusable list. Init stores the GuildScoreRankInfo
 * found under the "info" key of the row data, and RefreshUI writes it into the labels, rank badges
 * and icon. The icon loads asynchronously, so a pending load is cancelled before each new load and
 * when the row is disabled; this keeps a recycled row from receiving a previous entry's icon.
 */
using Qingame;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.Login;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
    internal class GuildScoreRankItem : IGameHotFixLoopItemInterface {

        private UILabel _levelLabel;
        private UILabel _nameLabel;
        private UILabel _rankLabel;
        private UILabel _numberLabel;
        private UILabel _scoreLabel;
        private UILabel _desLabel;
        private UITexture _icon;
        private GuildScoreRankInfo _info;
        /// <summary>
        /// Shorthand so the lookups in Awake read like a component's transform.
        /// </summary>
        private Transform transform { get { return gameObject.transform; } }

        /// <summary>
        /// Three badge sprites for ranks 1 to 3, indexed by rank - 1.
        /// </summary>
        private GameObject[] rankObjs;
        private GameObject selfIcon;
        public override void Awake() {
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _numberLabel = transform.Find("NumLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _scoreLabel = transform.Find("scoreSpirte/scoreLabel").GetComponent<UILabel>();
            _rankLabel = transform.Find("Rank/RankNum").GetComponent<UILabel>();
            rankObjs = new GameObject[3];
            rankObjs[0] = transform.Find("Rank/Sprite").gameObject;
            rankObjs[1] = transform.Find("Rank/Sprite (1)").gameObject;
            rankObjs[2] = transform.Find("Rank/Sprite (2)").gameObject;
            selfIcon = transform.Find("Selficon").gameObject;
            _icon = transform.Find("Icon").GetComponent<UITexture>();
        }

        /// <summary>
        /// Only stores the info; nothing is drawn until RefreshUI runs.
        /// </summary>
        public override void Init(object obj) {
            _info = ((obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["info"] as GuildScoreRankInfo);
        }

        public override void OnDestory() {
        }

        public override void Start() {
        }

        public override void PlayStartTween(float delay, float time) {
        }

        public override void OnDisable() {
            AssetManager.iconLoader.CancelLoad(IconLoadComplete);
        }

        public override void OnEnable() {
        }

        public override void RefreshUI() {
            if (_info != null) {
                AssetManager.iconLoader.CancelLoad(IconLoadComplete);
                AssetManager.iconLoader.Load("Icon/Guild", _info.icon, IconLoadComplete);
                _levelLabel.text = _info.level.ToString();
                // Joins the guild name and the server's area display with a middle dot.
                _nameLabel.text = _info.name + "·" + LoginManager.GetAreaShow(_info.server);
                _desLabel.text = _info.des;
                _scoreLabel.text = _info.socre.ToString();
                _numberLabel.text = _info.number.ToString();
                _rankLabel.text = string.Format("NO.{0}", _info.rank.ToString());
                // Rank 1 activates badge 0, rank 2 badge 1 and rank 3 badge 2; from rank 4 on no
                // badge is active and the numeric label shows instead.
                for (int i = 0; i < rankObjs.Length; i++) {
                    rankObjs[i].SetActive(i == _info.rank - 1);
                }
                // Marks the row that belongs to the player's current guild, matched by id.
                selfIcon.SetActive(GuildManager.currentGuildInfo.id == _info.id);
                if (_info.rank <= 3) {
                    _rankLabel.gameObject.SetActive(false);
                }
                else {
                    _rankLabel.gameObject.SetActive(true);
                }
            }
        }

        public override void OnItemSelected(bool flag) {
        }
        private void IconLoadComplete(Texture2D tex) {
            _icon.mainTexture = tex;
        }

    }
}
