using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// Shows one of the leaderboard's top slots. Init with a RankInfo shows the player's name,
    /// score and head icon. Init with null hides the score and head and shows a localized
    /// placeholder instead. The head icon is attached only when the first player arrives, so a slot
    /// that has only ever been empty has no head to clear.
    /// </summary>
    public class ActivityRankTop : IGameHotFixItemInterface
    {
        PlayerHeadIcon _head;
        UILabel _nameLabel;
        UILabel _scoreLabel;


        public override void Awake()
        {
            _nameLabel=transform.Find("NameLabel").GetComponent<UILabel>();
            _scoreLabel=transform.Find("ScoreLabel").GetComponent<UILabel>();
        }
        public void Init( RankInfo info)
        {
            if (info != null)
            {
                if (_head == null)
                {
                    _head = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Head").gameObject);
                }
                _head.gameObject.SetActive(true);
                _scoreLabel.gameObject.SetActive(true);
                _nameLabel.text = info.name;
                _scoreLabel.text = info.score.ToString();

                _head.Init(info.headImgId, info.headBorder, info.headPath, (byte)PlayerHeadIconType.Head);
            }
            else
            {
                // The null check covers slots that have never shown a player, since _head is
                // created only in the branch above.
                if (_head!=null)
                {
                    _head.Clear();
                    _head.gameObject.SetActive(false);
                }
                _scoreLabel.gameObject.SetActive(false);
                _nameLabel.text = LangDefined.GetText("暂无玩家上榜");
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

        public override void Start()
        {

        }
    }
}
