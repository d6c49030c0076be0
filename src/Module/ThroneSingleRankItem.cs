/*
 * Loop-scroll row for one ranked player: rank badge, name, head icon, title and honor, plus a
 * button that opens that player's throne formation. Init only stores the RankInfo and the "pos"
 * value from the loop info, creating the head icon on first use. RefreshUI draws them, so it
 * relies on Init having run first. The click handler is attached in OnEnable and removed in
 * OnDisable, so clicks arrive only while the row is active.
 */
using Qingame.Sproto;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;

namespace Dalnoro.Module
{
    public class ThroneSingleRankItem : IGameHotFixLoopItemInterface
    {
        RankGroup rankGroup;
        UILabel name;
        UnityEngine.Transform title;
        UnityEngine.Transform honor;

        UnityEngine.GameObject formationBtn;

        RankInfo _info;
        int _pos = 0;

        PlayerHeadIcon headIcon;
        public UnityEngine.Transform transform
        {
            get { return gameObject.transform; }
        }

        public override void Awake()
        {
            rankGroup = transform.Find("RankGroup").AddComponent<RankGroup>();
            name = transform.Find("NameLabel").GetComponent<UILabel>();
            title = transform.Find("TitleShowExtend");
            honor = transform.Find("honor");
            formationBtn = transform.Find("seeBtn").gameObject;
        }

        public override void Init(object obj)
        {
            // The head icon is created on the first Init and kept, so later Init calls on the same
            // row object add no second component.
            if(headIcon == null)
            {
                headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Icon").gameObject);
            }
            HotfixCurrencyLoopBaseInfo loopInfo = obj as HotfixCurrencyLoopBaseInfo;
            RankInfo info = loopInfo.hotfixExtendedDict["info"] as RankInfo;
            // pos is the panel's extra parameter, stored as an int here and sent as the
            // formation's position on click.
            _pos = System.Convert.ToInt32(loopInfo.hotfixExtendedDict["pos"]);
            _info = info;
        }

        public override void RefreshUI()
        {
            rankGroup.Init(_info.rank);
            name.text = _info.name;
            UnityEngine.Debug.Log("score___" + _info.score.ToString());
            headIcon.Init(_info.headImgId, _info.headBorder, _info.headPath, 1);
            UIUtil.AddTitle(title, _info.titleId, false, 2, 1);
            HotfixUIUtil.AddHonor(honor, _info.honorId, false, 2, 1);
        }

        public override void OnDestory()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void Start()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(formationBtn).onClick -= OnClickFormation;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(formationBtn).onClick += OnClickFormation;
        }

        private void OnClickFormation(UnityEngine.GameObject go)
        {
            ThronePlayerFormationOpenParm parm = new ThronePlayerFormationOpenParm();
            // The formation request is built from the stored entry, so for robot rows it carries
            // the robot name, head and level that the panel wrote in.
            parm.roleId = _info.userId;
            parm.nickName = _info.name;
            parm.level = _info.level;
            parm.head = _info.headImgId;
            parm.headBoard = _info.headBorder;
            parm.headPath = _info.headPath;
            parm.title = _info.titleId;
            parm.honor = _info.honorId;
            parm.pos = (uint)_pos;
            if (!string.IsNullOrEmpty(_info.str1))
            {
                // Square brackets are removed before the string is converted with ',' as
                // separator, so a value like "[12,34]" reaches ToUintArray as "12,34".
                parm.mirror = _info.str1.Replace("[", "").Replace("]", "").ToUintArray(',');
            }
            parm.isThroneTop = true;
            parm.needUserInfoShow = false;

            // The detail module depends on the handler type: the six-throne detail panel for a
            // six-throne handler, the standard throne detail panel for any other.
            if (ThroneNewManager.curHandler is BaseSixThroneHandler)
            {
                UIManager.ShowModule(HotfixUIModuleName.SixThroneDetailNewPanel, parm);
            }
            else
            {
                UIManager.ShowModule(HotfixUIModuleName.ThroneDetailNewPanel, parm);
            }
        }
    }
}
