/*
 * Holds one row of a small-game ranking list. Awake caches the icon, the rank, name and number
 * labels, and the three top-rank markers, all found under the CommonRankItem child. Init stores
 * the RankInfo passed in through the loop item's extended dictionary. OnClickDetail asks
 * UserManager for that ranked user's info, so it needs Init to have run first.
 */
using Qingame;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    using Dalnoro.Defined;
    using UnityEngine;
    using Dalnoro.App.UI;
    using Dalnoro.App.Scene;
    using Dalnoro.Enums;
    using Dalnoro.App.Rank;
    using Dalnoro.App.User;

    public class ActivitySmallGameRankItem2 : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Slot 0 holds the Rank1 marker, slot 1 Rank2 and slot 2 Rank3; Awake replaces any
        /// assigned array with a fresh three-slot one.
        /// </summary>
        public GameObject[] SpeciRanks;

        private UILabel rankLabel;
        private UILabel nameLabel;
        private UILabel damageLabel;
        public PlayerHeadIcon _icon;
        private GameObject headIcon;

        private RankInfo _rankInfo;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override void Awake()
        {
            // Paths are relative to this item's own transform, so the prefab must keep this child
            // layout or the Find result is null and the property access throws.
            headIcon = transform.Find("CommonRankItem/Icon").gameObject;
            rankLabel = transform.Find("CommonRankItem/RankGroup/RankLabel").GetComponent<UILabel>();
            nameLabel = transform.Find("CommonRankItem/NameLabel").GetComponent<UILabel>();
            damageLabel = transform.Find("CommonRankItem/NumLabel").GetComponent<UILabel>();
            SpeciRanks = new GameObject[3];
            SpeciRanks[0] = transform.Find("CommonRankItem/RankGroup/SpecialRank/Rank1").gameObject;
            SpeciRanks[1] = transform.Find("CommonRankItem/RankGroup/SpecialRank/Rank2").gameObject;
            SpeciRanks[2] = transform.Find("CommonRankItem/RankGroup/SpecialRank/Rank3").gameObject;

        }

        #region 子类需要自己实现的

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

        #endregion

        public void OnClickDetail(GameObject gameObject)
        {
            // Reads the entry stored by Init, so it needs Init to have stored a RankInfo first.
            Dalnoro.App.User.UserManager.RequestUserInfo(_rankInfo.userId);
        }

        public override void Init(System.Object obj)
        {
            // Input that is not a HotfixCurrencyLoopBaseInfo, a missing dictionary or a missing
            // "rankInfo" key all leave the previous _rankInfo unchanged; a value of another type
            // under the key sets it to null through the as cast.
            var hotfixInfo = obj as Dalnoro.App.UI.HotfixCurrencyLoopBaseInfo;
            if (hotfixInfo == null) return;
            if (hotfixInfo.hotfixExtendedDict != null && hotfixInfo.hotfixExtendedDict.ContainsKey("rankInfo"))
                _rankInfo = hotfixInfo.hotfixExtendedDict["rankInfo"] as RankInfo;
        }

        #region
        /* 是否选中此行 */
        public override void OnItemSelected(bool flag)
        {

        }

        /* 开始动画 */
        public override void PlayStartTween(float delay, float time)
        {

        }


        #endregion
    }
}
