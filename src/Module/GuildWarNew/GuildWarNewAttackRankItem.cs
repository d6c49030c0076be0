/*
 * Draws one row of the guild-war attack ranking: rank, head icon, title, name and score. Init
 * takes the GuildWarNewAttackRankInfo from the "info" entry of the row data and draws it at once,
 * which is why RefreshUI is empty. Ranks 1 to 3 appear as special badges with the numeric label
 * hidden. Rank 0 gets a text looked up through LangDefined, and higher ranks show as plain
 * numbers.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module.GuildWarNew
{
    public class GuildWarNewAttackRankItem : IGameHotFixLoopItemInterface
    {
        private UILabel rankLabel;
        private UILabel nameLabel;
        private UILabel scoreLabel;
        private GameObject detalBtn;
        private GuildWarNewAttackRankInfo _rankInfo;

        public Transform transform => gameObject.transform;
        public GameObject[] SpeciRanks;
        public PlayerHeadIcon _icon;
        
        public override void Awake()
        {
            rankLabel = transform.Find("RankGroup/RankLabel").GetComponent<UILabel>();
            nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            scoreLabel = transform.Find("DamageLabel/CommonValueLabel").GetComponent<UILabel>();
            detalBtn = transform.Find("seeBtn").gameObject;
            // Badge at index i stands for rank i + 1.
            SpeciRanks = new GameObject[3];
            SpeciRanks[0]  = transform.Find("RankGroup/SpecialRank/Rank1").gameObject;
            SpeciRanks[1] = transform.Find("RankGroup/SpecialRank/Rank2").gameObject;
            SpeciRanks[2] = transform.Find("RankGroup/SpecialRank/Rank3").gameObject;
        }

        public override void Init(object obj)
        {
            GuildWarNewAttackRankInfo rankInfo = (obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["info"] as GuildWarNewAttackRankInfo;
            Refresh(rankInfo);
        }

        public override void RefreshUI()
        {
        }

        public void Refresh(GuildWarNewAttackRankInfo rankInfo)
        {
            // The head icon is created the first time a row is drawn and reused afterwards.
            if (_icon == null)
            {
                _icon= Dalnoro.App.Loader.AssetManager.AddUIComponent<Dalnoro.App.UI.PlayerHeadIcon>(transform.Find("Icon").gameObject);
            }
            
            detalBtn.SetActive(false);
            _rankInfo = rankInfo;
            _icon.Init(_rankInfo.headImg, _rankInfo.HeadBorder, _rankInfo.headPath);
            if (_rankInfo.rank < 4)
            {
                for (int i = 0; i < SpeciRanks.Length; i++)
                {
                    SpeciRanks[i].gameObject.SetActive((i + 1) == _rankInfo.rank);
                }

                // For rank 0 every badge is off, since i + 1 is never 0, and the label gets the
                // localized text instead of a number.
                if (_rankInfo.rank == 0)
                {
                    rankLabel.text = LangDefined.GetText("未上榜");
                }
                else
                {
                    rankLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < SpeciRanks.Length; i++)
                {
                    SpeciRanks[i].gameObject.SetActive(false);
                }

                rankLabel.gameObject.SetActive(true);
                rankLabel.text = _rankInfo.rank.ToString();
            }

            UIUtil.AddTitle(transform.Find("TitleShowExtend"), rankInfo.titleId);
            nameLabel.text = _rankInfo.nickName;
            // N0 gives thousands separators and no decimals in the current culture's format, e.g.
            // 1234567 becomes "1,234,567".
            scoreLabel.text = _rankInfo.score.ToString("N0");
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }
    }
}
