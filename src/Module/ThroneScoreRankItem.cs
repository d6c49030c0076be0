/*
 * One row of a score ranking list. Awake caches the row's child widgets by path. Init creates the
 * head icon once and stores the RankInfo carried in the loop data. RefreshUI then writes that
 * entry's rank, name, score, head, title and honor into the widgets. InitSelf fills the same
 * widgets from the current user's data and a rank list instead, so it also depends on Awake and
 * Init having run first.
 */
using Proto;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.Rank;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ThroneScoreRankItem : IGameHotFixLoopItemInterface
    {
        #region 变量
        RankGroup rankGroup;
        UILabel name;
        UILabel score;

        Transform title;
        Transform honor;

        #endregion
        #region 属性
        public Transform transform { get { return this.gameObject.transform; } }
        #endregion
        #region unity声明周期方法

        /// <summary>
        /// 脚本初始化方法
        /// </summary>
        public override void Awake()
        {

            // RankGroup is added as a new component rather than looked up, so every Awake attaches
            // another instance to the RankGroup child.
            rankGroup = transform.Find("RankGroup").AddComponent<RankGroup>();
            name = transform.Find("NameLabel").GetComponent<UILabel>();
            score = transform.Find("DamageLabel/CommonValueLabel").GetComponent<UILabel>();

            title = transform.Find("TitleShowExtend");
            honor = transform.Find("honor");
        }
        /// <summary>
        /// 注册面板,会在实例化后执行
        /// </summary>
        /// <param name="obj"></param>
        public override void Init(object obj)
        {
            // The head icon component is created only on the first Init, so a recycled row reuses
            // the same icon instead of stacking new ones.
            if (headIcon == null)
            {
                headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Icon").gameObject);
            }
            // obj must be a HotfixCurrencyLoopBaseInfo whose "info" entry is a RankInfo. For any
            // other type the as-casts give null, and _info is then unusable in RefreshUI.
            RankInfo data = (obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["info"] as RankInfo;
            _info = data;
        }
        /// <summary>
        /// UI刷新方法
        /// </summary>
        public override void RefreshUI()
        {
            // A rank of exactly 0 is shown as the localized not-ranked text instead of a number.
            if (_info.rank == 0)
            {
                rankGroup.InitStr(LangDefined.GetText("未上榜"));
            }
            else
            {
                rankGroup.Init(_info.rank);
            }

            name.text = _info.name;
            Debug.Log("score___" + _info.score.ToString());
            score.text = _info.score.ToString();

            // The trailing 1 is passed as a byte to match the icon's Init signature.
            headIcon.Init(_info.headImgId, _info.headBorder, _info.headPath, (byte)1);

            UIUtil.AddTitle(title, _info.titleId, false, 2, 1);
            HotfixUIUtil.AddHonor(honor, _info.honorId, false, 2, (byte)1);
        }
        /// <summary>
        /// 脚本销毁方法
        /// </summary>
        public override void OnDestory()
        {            
        }
        /// <summary>
        /// 脚本禁用方法
        /// </summary>
        public override void OnDisable()
        {        
        }
        /// <summary>
        /// 脚本启用方法
        /// </summary>
        public override void OnEnable()
        {
        }
        /// <summary>
        /// 选中时调用
        /// </summary>
        /// <param name="flag"></param>
        public override void OnItemSelected(bool flag)
        {            
        }
        public override void PlayStartTween(float delay, float time)
        {           
        }
        /// <summary>
        /// 脚本启动前方法
        /// </summary>
        public override void Start()
        {            
        }
        #endregion

        #region 具体响应逻辑
        // 自已数据
        internal void InitSelf(RankInfoList<RankInfo> ranklist)
        {
            // Here any rank that is not above zero counts as not ranked, while RefreshUI tests
            // only for zero.
            if (ranklist.rank > 0)
            {
                rankGroup.Init(ranklist.rank);
            }
            else
            {
                rankGroup.InitStr(LangDefined.GetText("未上榜"));
            }


            name.text = UserManager.nickname;
            score.text = ranklist.score.ToString();
            // Uses the headIcon created in Init, so InitSelf must not be called before Init.
            headIcon.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath, 1);

            UIUtil.AddTitle(title, HotfixUserManager.titleId, false, 2, 1);
            HotfixUIUtil.AddHonor(honor, HotfixUserManager.honorId, false, 2, 1);
        }
        private RankInfo _info;
        private PlayerHeadIcon headIcon;

        #endregion
    }
}
