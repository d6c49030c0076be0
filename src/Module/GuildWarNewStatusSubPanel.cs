/*
 * Shows the guild war standing of the player's guild and, once an opponent is matched, the
 * opponent's standing. RefreshUI runs on Init and on every fight status event. It shows the detail
 * button only to the leader or vice leader, fills the player's status item from myFightStatus, and
 * chooses the lucky, matching or versus display by match type. The detail and rank buttons open
 * their own modules.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildWarNewStatusSubPanel : IGameHotFixItemInterface
    {
        GuildWarNewStatusItem _myStatusItem;
        GuildWarNewStatusItem _otherStatusItem;
        GameObject _LuckySprite;
        GameObject _matchSprite;
        GameObject _vsSprite;
        GameObject _detailButton;
        GameObject _rankBtn;

        public override void Awake()
        {
            // Both status items are created as HotfixItems on their named children and cast to the
            // item type.
            _myStatusItem = transform.Find("MyStatusItem").AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildWarNewStatusItem).Name).panel as GuildWarNewStatusItem;
            _otherStatusItem = transform.Find("OtherStatusItem").AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildWarNewStatusItem).Name).panel as GuildWarNewStatusItem;
            _LuckySprite = transform.Find("LuckySprite").gameObject;
            _matchSprite = transform.Find("MatchSprite").gameObject;
            _vsSprite = transform.Find("VsSprite").gameObject;
            _detailButton = transform.Find("DetailButton").gameObject;
            _rankBtn = transform.Find("RankButton").gameObject;
        }

        public void Init()
        {
            RefreshUI();
        }

        private void RefreshUI()
        {
            // Only the leader or vice leader can open the action detail module.
            if (GuildManager.currentGuildInfo.me.Role == GuildRole.ViceLeader ||
               GuildManager.currentGuildInfo.me.Role == GuildRole.Leader)
            {
                _detailButton.SetActive(true);
            }
            else
            {
                _detailButton.SetActive(false);
            }

            // Without the player's fight status, the match displays keep their previous state and
            // only the detail button is updated.
            if (GuildWarNewManager.myFightStatus != null)
            {
                _myStatusItem.Init(GuildWarNewManager.myFightStatus);

                if (GuildWarNewManager.currentMatchType == -1)
                {
                    //轮空
                    _matchSprite.SetActive(false);
                    _LuckySprite.SetActive(true);
                    _vsSprite.SetActive(false);
                    _otherStatusItem.gameObject.SetActive(false);
                }
                else if (GuildWarNewManager.currentMatchType == 0 ||
                    GuildWarNewManager.currentMatchType == -2 ||
                    GuildWarNewManager.currentMatchType == -3)
                {
                    //没有匹配到玩家，暂时轮空
                    _matchSprite.SetActive(true);
                    _LuckySprite.SetActive(false);
                    _vsSprite.SetActive(false);
                    _otherStatusItem.gameObject.SetActive(false);
                }
                else if (GuildWarNewManager.currentMatchType > 0)
                {
                    //匹配到了玩家
                    _matchSprite.SetActive(false);
                    _LuckySprite.SetActive(false);
                    _vsSprite.SetActive(true);
                    _otherStatusItem.gameObject.SetActive(true);
                    _otherStatusItem.Init(GuildWarNewManager.otherFightStatus);
                }
            }
        }

        public override void OnDestory()
        {}

        public override void OnDisable()
        {
            // Removes the same event and click handlers that OnEnable adds.
            GuildWarNewManager.OnFightStatus -= OnFightStatus;
            UIEventListener.Get(_detailButton).onClick -= OnDetailClick;
            UIEventListener.Get(_rankBtn).onClick -=OnClickRankBtn;
        }

        public override void OnEnable()
        {
            // Every fight status event redraws this view while it is enabled.
            GuildWarNewManager.OnFightStatus += OnFightStatus;            
            UIEventListener.Get(_detailButton).onClick += OnDetailClick;
            UIEventListener.Get(_rankBtn).onClick += OnClickRankBtn;
        }

        private void OnDetailClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.GuildWarNewActionDetailPanel);
        }

        private void OnFightStatus()
        {
            RefreshUI();
        }

        private void OnClickRankBtn(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.GuildWarNewAttackRankPanel);
        }

        public override void Start()
        { }
    }
}
