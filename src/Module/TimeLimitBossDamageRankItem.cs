/*
 * A row in the time-limited boss damage ranking whose detail button fetches the ranked player's
 * info and opens UserOtherLineupPanel with it. Awake caches the row's labels, button and the three
 * special-rank markers, and the click handler is attached only while the row is enabled.
 */
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.Rank;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TimeLimitBossDamageRankItem : IGameHotFixItemInterface
    {
        UILabel rankLabel;
        UILabel nameLabel;
        UILabel damageLabel;
        GameObject detalBtn;
        GameObject headIcon;
        RankInfo _rankInfo;
        public PlayerHeadIcon _icon;
        /// <summary>
        /// 取0~2为第一第二第三名
        /// </summary>
        public GameObject[] SpeciRanks;

        public override void Awake()
        {
            headIcon = transform.Find("Icon").gameObject;
            rankLabel = transform.Find("RankGroup/RankLabel").GetComponent<UILabel>();
            nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            damageLabel = transform.Find("DamageLabel/CommonValueLabel").GetComponent<UILabel>();
            detalBtn = transform.Find("seeBtn").gameObject;
            //rank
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

        /// <summary>
        /// The handler is removed before being added, so repeated clicks keep a single
        /// subscription. It then requests info for the stored rank entry's user.
        /// </summary>
        public void OnClickDetail(GameObject gameObject)
        {
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            UserManager.OnUserInfoResult += OnUserInfoResult;
            UserManager.RequestUserInfo(_rankInfo.userId);
        }

        private void OnUserInfoResult(UserInfo obj)
        {
            // The subscription is one-shot and is dropped on the first reply, even one for another
            // user, in which case nothing opens.
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            if (_rankInfo.userId == obj.userId)
            {
                UIManager.ShowModule("UserOtherLineupPanel", new object[] { obj, 57 });
            }
        }
    }
}
