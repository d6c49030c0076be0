/*
 * Draws one row of the guild boss damage ranking: rank or medal, name with server area, damage,
 * head icon, title and honor. Init unpacks the row's GuildRankInfo from the "info" key that
 * GuildDuplicateBossRank fills. RefreshUI then draws whatever Init last stored and does nothing
 * when no entry is held. ShowRank picks between a medal, a number and the last-hit text.
 */
using Dalnoro.App.Loader;
using Dalnoro.App.Login;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class GuildDuplicateBossRankItem : Hotfix.IGameHotFixLoopItemInterface
    {
        private UILabel _rankLabel;
        private UILabel _nameLabel;
        private UILabel _hurtLabel;
        private PlayerHeadIcon _icon;

        private UnityEngine.Transform _rankGroup;
        private UnityEngine.Transform _titleShowExtend;
        private UnityEngine.Transform _honorShowExtend;

        /// <summary>
        /// Set only when Init finds an "info" entry; otherwise the value from the previous Init
        /// stays.
        /// </summary>
        private GuildRankInfo _rankInfo;

        public override void Awake()
        {
            UnityEngine.Transform trans = gameObject.transform;

            // RankGroup may be absent; ShowRank then returns at once and leaves the rank label
            // untouched.
            _rankGroup = trans.Find("RankGroup");
            _rankLabel = trans.Find("RankLabel").GetComponent<UILabel>();
            _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
            _hurtLabel = trans.Find("DamageLabel").GetComponent<UILabel>();

            _titleShowExtend = trans.Find("TitleShowExtend");
            _honorShowExtend = trans.Find("HonorShowExtend");
        }

        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            if (baseInfo != null && baseInfo.hotfixExtendedDict != null)
            {
                object infoObj;
                if (baseInfo.hotfixExtendedDict.TryGetValue("info", out infoObj))
                {
                    // The as-cast yields null for any other type, and RefreshUI then draws
                    // nothing.
                    _rankInfo = infoObj as GuildRankInfo;
                }
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            if(_rankInfo != null)
            {
                // The head icon component is added on the first draw and reused afterwards.
                if (_icon == null)
                {
                    _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(gameObject.transform.Find("Icon").gameObject);
                }

                ShowRank(_rankInfo);
                // Server id 0 shows the bare name; any other id appends the area text after a
                // middle dot, as in name·area.
                if (_rankInfo.serverId == 0)
                {
                    _nameLabel.text = _rankInfo.name;
                }
                else
                {
                    _nameLabel.text = string.Format("{0}·{1}", _rankInfo.name, LoginManager.GetAreaShow(_rankInfo.serverId));
                }
                // Damage text comes from TextUtil.ShowGetNum rather than a plain ToString.
                _hurtLabel.text = TextUtil.ShowGetNum(_rankInfo.hurt);

                _icon.Init(_rankInfo.headId, _rankInfo.headBorder, _rankInfo.headPath, (byte)IconBorderType.Use1);
                // The icon is forced to 76 by 76 after Init.
                _icon.SetSize(76,76);

                UIUtil.AddTitle(_titleShowExtend, _rankInfo.titleId, false, (byte)UIOperateExtend.Medium, (byte)UIShowMode.MagnifyTitle);
                UIUtil.AddHonor(_honorShowExtend, _rankInfo.honorId, false, (byte)UIOperateExtend.Medium, (byte)UIShowMode.MagnifyTitle);
            }
        }

        /// <summary>
        /// 排名显示
        /// </summary>
        /// <param name="info"></param>
        private void ShowRank(GuildRankInfo info)
        {
            if (_rankGroup == null) return;

            // All medal children are hidden first, so a redrawn row never keeps an earlier medal.
            TransformUtil.SetActiveChildren(_rankGroup.transform, false);
            // A last-hit entry shows fixed text in place of a number and skips the medal logic.
            if (info.type == (byte)GuildHuntRankType.LastHit)
            {
                _rankLabel.gameObject.SetActive(true);
                _rankLabel.text = LangDefined.GetText("最后一击");
                return;
            }
            _rankLabel.text = info.rank.ToString();

            // Ranks 1 to 3 show a medal and hide the number; rank 2 activates "Second", while rank
            // 7 shows the label "7".
            switch (info.rank)
            {
                case 1:
                    _rankGroup.Find("First").gameObject.SetActive(true);
                    _rankLabel.gameObject.SetActive(false);
                    break;
                case 2:
                    _rankGroup.Find("Second").gameObject.SetActive(true);
                    _rankLabel.gameObject.SetActive(false);
                    break;
                case 3:
                    _rankGroup.Find("Third").gameObject.SetActive(true);
                    _rankLabel.gameObject.SetActive(false);
                    break;
                default:
                    _rankLabel.gameObject.SetActive(true);
                    break;
            }
        }

        public override void Start()
        {

        }
    }
}
