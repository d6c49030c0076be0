/*
 * Fills one row of the world boss damage ranking from an OtherWorldBossRankInfo: rank group,
 * player head, nickname, boss damage, title and honor. Awake finds the child widgets once. Init,
 * which the boss panel calls each time the ranking redraws, rebinds every widget, so a reused row
 * shows the newest entry.
 */
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class OtherWorldBossRankItem : IGameHotFixItemInterface
    {
        private RankGroup         _rank;
        private PlayerHeadIcon _icon;
        private UILabel _nameLabel;
        private UILabel _scoreLabel;
        private Transform _titleShowExtend;    //展示称号预制件挂载位置
        private Transform _honorShowExtend;    //展示荣誉预制件挂载位置
        /// <summary>
        /// The entry last bound by Init.
        /// </summary>
        private OtherWorldBossRankInfo _info;

        public override void Awake()
        {
            _rank          = transform.Find("RankGroup").AddComponent<RankGroup>();
            _nameLabel     = base.transform.Find("NameLabel").GetComponent<UILabel>();
            _scoreLabel    = base.transform.Find("ScoreLabel").GetComponent<UILabel>();
            _titleShowExtend = transform.Find("TitleShowExtend");
            _honorShowExtend = transform.Find("HonorShowExtend");
        }

        public void Init(OtherWorldBossRankInfo info)
        {
            _info = info;

            // The rank group receives the raw rank value from the entry.
            _rank.Init(_info.rank);
            //设置头像
            if (_icon == null)
            {
                // The head icon component is added on the first Init only and reused for later
                // entries.
                _icon = transform.Find("Icon").gameObject.AddUIComponent<PlayerHeadIcon>();
            }
            _icon.Init(_info.info.headImgId, _info.info.headBorder, _info.info.headPath, (byte)1);
            //设置昵称
            _nameLabel.text = _info.info.nickname;
            //设置积分
            _scoreLabel.text = _info.bossHurt.ToString();
            
            //根据数据显示称号
            UIUtil.AddTitle(_titleShowExtend, _info.info.titleId, false, 2, 1);
            //根据数据显示荣誉
            UIUtil.AddHonor(_honorShowExtend, _info.info.honorId, false, 2, 1);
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
