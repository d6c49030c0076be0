/*
 * Shows one guild entry of a guild-war ranking as a top-three cell or a list cell. Awake caches
 * the child widgets. Init stores the RankInfo and rank taken from a HotfixCurrencyLoopBaseInfo's
 * extended dictionary. RefreshUI writes them to the labels, the head icon and the optional rank
 * badge, and Clear blanks the cell when a slot has no entry.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.Login;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Util;
using UnityEngine;

namespace Dalnoro.Module
{
public class GuildWarNewRankItem : RankBaseItem
{
    private UnityEngine.Transform transform;
    private RankGroup _rankGroup;
    private IconLoad _headIcon;
    private Transform _titleShow;       // 称号
    private UILabel _numLabel;
    private UILabel _areaLabel;
    private UILabel _guildLabel;
    private UILabel _scoreNum;
    private UILabel _levelLabel;

    private RankInfo _rankInfo;
    private uint _rank;
    public override void Awake()
    {
        base.Awake();
        transform = this.gameObject.transform;
        // The rank badge child is optional: only prefabs with Rank/RankGroup get a RankGroup, so
        // RefreshUI checks _rankGroup for null. Every other child looked up below must exist, or
        // the call on the null Find result throws.
        if (transform.Find("Rank/RankGroup") != null)
        {
            _rankGroup = transform.Find("Rank/RankGroup").AddComponent<RankGroup>();
        }
        _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
        _areaLabel = transform.Find("AreaLabel").GetComponent<UILabel>();
        _guildLabel = transform.Find("GuildLabel").GetComponent<UILabel>();
        _scoreNum = transform.Find("ScoreNum").GetComponent<UILabel>();
        _headIcon = transform.Find("HeadIcon").AddComponent<IconLoad>();
        _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
        _titleShow = transform.Find("TitleShowExtend");
    }

    public override void Init(object obj)
    {
        // Any other argument leaves the previously stored entry in place. The "Rank" value is
        // unboxed with (uint), so the sender must store a boxed uint there; any other boxed type
        // throws InvalidCastException.
        if (obj != null && obj is HotfixCurrencyLoopBaseInfo)
        {
            HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
            _rankInfo = info.hotfixExtendedDict["RankInfo"] as RankInfo;
            _rank = (uint)info.hotfixExtendedDict["Rank"];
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
        // Without a stored entry the cell keeps whatever it last showed.
        if (_rankInfo == null) return;
        SetScore();
        _headIcon.gameObject.SetActive(true);
        _headIcon.Init("Icon/Guild", _rankInfo.headImgId);
        UIUtil.HideTitle(_titleShow);
        if (_rankGroup != null)
        {
            // Rank 0 counts as unranked and shows the localized not-on-list text instead of a
            // number.
            if (_rank == 0)
            {
                _rankGroup.InitStr(LangDefined.GetText("未上榜"));
            }
            else
            {
                _rankGroup.Init(_rank);
            }
        }
        _numLabel.text = string.Format("公会人数:{0}", _rankInfo.param1);
        _guildLabel.text = _rankInfo.name;
        _levelLabel.text = "lv." + _rankInfo.level.ToString();
    }

    public override void Start()
    {
    }

    private void SetScore()
    {
        var scoreName = RankSystemHelper.TypeToScoreName((uint)_rankInfo.type);
        // An empty name from TypeToScoreName hides the score label, though its text is still
        // written.
        _scoreNum.gameObject.SetActive(!string.IsNullOrEmpty(scoreName));
        _scoreNum.text = _rankInfo.score.ToString();
        // Example: with param1 of 30 and guildWarDefenceNum of 5 the label reads 人数:30/45.
        _numLabel.text = string.Format("人数:{0}/{1}", _rankInfo.param1, HotProjectDefined.guildWarDefenceNum * 9);
        _areaLabel.text = LoginManager.GetServerName((uint)_rankInfo.serverId);
    }

    /// <summary>
    /// Only hides and blanks widgets. _rankInfo, _rank, the rank badge and the title are left as
    /// they were, so a later RefreshUI draws the old entry again.
    /// </summary>
    public void Clear()
    {
        _headIcon.gameObject.SetActive(false);
        _scoreNum.gameObject.SetActive(false);
        _numLabel.text = string.Empty;
        _areaLabel.text = string.Empty;
        _guildLabel.text = string.Empty;
        _levelLabel.text = string.Empty;
    }

    private void OnClickLikeBtn(GameObject go)
    {
        // The checks run in order: likes left, then already liked for this user and rank type, and
        // only then is the like request sent. Each failed check shows a float tip instead.
        if (RankSystemManager.GetLeftLikeTimes() <= 0)
        {
            UIManager.ShowFloatTips(LangDefined.GetText("点赞次数不足"), 1);
        }
        else if (RankSystemManager.IsLiked(_rankInfo.userId, (uint)_rankInfo.type))
        {
            UIManager.ShowFloatTips(LangDefined.GetText("不能重复点赞"), 1);
        }
        else
        {
            RankSystemManager.ReqLike(_rankInfo.userId, (uint)_rankInfo.type);
        }
    }
}
}
