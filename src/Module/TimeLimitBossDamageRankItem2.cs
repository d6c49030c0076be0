/*
 * Row for one player in the boss damage ranking. Awake caches the rank, name and damage labels,
 * the icon object, the detail button and the three special-rank badges. Clicking the detail
 * button, wired in OnEnable and removed in OnDisable, asks UserManager for that player's info and
 * then opens their lineup panel.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.App.User;
using Dalnoro.App.ThreeThrone;
using Qingame.Sproto;

namespace Dalnoro.Module
{
    public class TimeLimitBossDamageRankItem2 : IGameHotFixItemInterface
    {
        UILabel rankLabel;
        UILabel nameLabel;
        UILabel damageLabel;
        GameObject detalBtn;

        GameObject headIcon;

        RankInfo _rankInfo;

        public GameObject[] SpeciRanks;
        public PlayerHeadIcon _icon;

        public override void Awake()
        {
            headIcon = transform.Find("Icon").gameObject;
            rankLabel = transform.Find("RankGroup/RankLabel").GetComponent<UILabel>();
            nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            damageLabel = transform.Find("DamageLabel/CommonValueLabel").GetComponent<UILabel>();
            detalBtn = transform.Find("seeBtn").gameObject;
            SpeciRanks = new GameObject[3];
            SpeciRanks[0] = transform.Find("RankGroup/SpecialRank/Rank1").gameObject;
            SpeciRanks[1] = transform.Find("RankGroup/SpecialRank/Rank2").gameObject;
            SpeciRanks[2] = transform.Find("RankGroup/SpecialRank/Rank3").gameObject;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(detalBtn).onClick += OnClickDetail;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(detalBtn).onClick -= OnClickDetail;
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public void OnClickDetail(GameObject gameObject)
        {
            // Removing before adding keeps a single subscription when the button is clicked
            // several times before a reply arrives.
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            UserManager.OnUserInfoResult += OnUserInfoResult;
            UserManager.RequestUserInfo(_rankInfo.userId, false);
        }

        private void OnUserInfoResult(UserInfo obj)
        {
            // The handler unsubscribes itself on the first reply. It opens the
            // UserOtherLineupPanel module only when that reply's user id matches this row's
            // player; a reply for another user is dropped and not waited for again.
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            if (_rankInfo.userId == obj.userId)
            {
                UIManager.ShowModule("UserOtherLineupPanel", new object[] { obj, 57 });
            }
        }
    }
}
