// Stand-in for the client's DailyChallengesPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies;
// its add button (_addBtn) buys more challenge times (OnAddBtnClick); its help button (_helpBtn, the stand-in's own name)
// reaches OnHelpBtnClick.
// Left empty: IsOpen, OnAddBtnClick, SetList, SetRedPoint, SetTimesInfo (src's patches replace them whole); SetDesInfo
// (drawing); OnHelpBtnClick (src names only the gem lab's help text, which its patch shows); OnEnable, OnDisable (Unity
// messages).
using System.Collections.Generic;
using Dalnoro.App.DailyChallenge;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DailyChallengesPanel : BasePanel
    {
        private List<DailyChallengeItemInfo> _itemInfoList;
        private List<LevelDefinition> _levelDefList;
        private DailyChallengeType _type;
        private List<DailyChallengesItem> _itemList;
        private UIScrollView _scrollView;
        private UIGrid _grid;
        private GameObject _itemObject;
        private UILabel _timesLabel;
        private GameObject _addBtn;
        private GameObject _helpBtn;
        private UILabel _desLabel;
        private Dictionary<int, DailyChallengeType> _tabDic;
        private TabBar _tabBar;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_addBtn).onClick += OnAddBtnClick;
            UIEventListener.Get(_helpBtn).onClick += OnHelpBtnClick;
        }

        public bool IsOpen(int id, bool isShowTip)
        {
            return default;
        }

        // Opened for a challenge type (else the one it had): its stages listed and its times shown.
        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj is DailyChallengeType)
            {
                _type = (DailyChallengeType)obj;
            }
            SetList();
            SetTimesInfo();
        }

        public void OnAddBtnClick(GameObject go)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnHelpBtnClick(GameObject go)
        {
        }

        public void SetDesInfo(string title)
        {
        }

        public void SetList()
        {
        }

        public void SetRedPoint(Transform tagItem, DailyChallengeDefinition def)
        {
        }

        public void SetTimesInfo()
        {
        }
    }
}
