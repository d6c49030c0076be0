/*
 * Draws one row of an activity ranking list inside a recycled loop scroll view. ActivityRankPanel
 * builds one HotfixCurrencyLoopBaseInfo per entry, putting the RankInfo under "info" and the
 * ActivityInfo under "Activity" in hotfixExtendedDict. Init unpacks these and sets the score-name
 * label. On first use it also attaches the head and rank widgets, then it calls RefreshUI, which
 * fills the name, score, head and rank from the RankInfo.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityRankItem : IGameHotFixLoopItemInterface
    {
        PlayerHeadIcon _head;
        UILabel _nameLabel;
        UILabel _scoreLabel;

        UILabel _scoreDesLabel;

        RankGroup _rankGroup;

        HotfixCurrencyLoopBaseInfo _baseInfo;

        RankInfo _info;
        public override void Awake()
        {
            _nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            _scoreLabel = gameObject.transform.Find("ScoreLabel").GetComponent<UILabel>();
            // The score-name label is optional. The null-conditional lets prefabs without a
            // "Label" child load, and every later write checks _scoreDesLabel for null.
            _scoreDesLabel = gameObject.transform.Find("Label")?.GetComponent<UILabel>();

        }


        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // Reset first so that data without an "info" entry leaves _info null and RefreshUI
            // draws nothing from the previous row.
            _info = null;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("info", out var data))
            {
                _info = data as RankInfo;

                // When no ActivityInfo comes with the row, the label falls back to the generic
                // localized score text.
                if (_baseInfo.hotfixExtendedDict.TryGetValue("Activity", out object activity))
                {
                    //显示积分的名字
                    if (_scoreDesLabel != null)
                    {
                        _scoreDesLabel.text = RankSystemHelper.ActivityToScoreName((ActivityInfo)activity);
                    }
                }
                else if (_scoreDesLabel != null)
                {
                    _scoreDesLabel.text = LangDefined.GetText("积分");
                }


            }


            // The head icon and rank group are attached only on the first Init. A recycled item
            // gets Init again for each new row and reuses them.
            if (_head == null)
            {
                _head = AssetManager.AddUIComponent<PlayerHeadIcon>(gameObject.transform.Find("Head").gameObject);
                _rankGroup = gameObject.transform.Find("RankGroup").AddComponent<RankGroup>();
            }

            RefreshUI();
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
            // With no RankInfo the labels and widgets keep their current content.
            if (_info != null)
            {
                _nameLabel.text = _info.name;
                _scoreLabel.text = _info.score.ToString();

                _head.Init(_info.headImgId, _info.headBorder, _info.headPath,(byte)PlayerHeadIconType.Head);

                _rankGroup.Init(_info.rank);
            }
        }

        public override void Start()
        {

        }
    }

}
