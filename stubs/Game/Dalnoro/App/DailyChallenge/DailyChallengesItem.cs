// Stand-in for the client's UI component DailyChallengesItem: kept to what the hot-fix uses.
// Init keeps the level row's info; Awake wires its ChallengeButton (the stand-in's own name): with times left (ShowRemind)
// it opens the fight setting, whose go fights the row's level (the daily challenge's fight way, DailyChallengeHandler's).
// Left empty: ShowRemind, SetAwardInfo (src's patches replace them whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.App.DailyChallenge
{
    public class DailyChallengesItem : MonoBehaviour
    {
        public virtual bool ShowRemind()
        {
            return false;
        }

        public virtual void SetAwardInfo()
        {
        }

        public DailyChallengeItemInfo Info;

        private UIGrid _grid;

        private ListCache<CommonIcon> _iconList;

        private UIScrollView _scrollView;

        public virtual void Awake()
        {
            InitFields();
            UIEventListener.Get(transform.Find("ChallengeButton").gameObject).onClick += OnChallengeBtnClick;
        }

        public void Init(DailyChallengeItemInfo info)
        {
            Info = info;
        }

        private void OnChallengeBtnClick(GameObject go)
        {
            if (!ShowRemind())
            {
                return;
            }
            LevelDefinition level = DuplicateDefined.GetInstance().GetLevelDefinition(Info.sectionId, Info.levelId);
            FightParam param = new FightParam(DailyChallengeHandler.FightWayType);
            param.goCallBack = p =>
            {
                DailyChallengesManager.fightLevelDefinition = level;
                FightManager.LookFight(new SceneFightInfo { fightWayType = DailyChallengeHandler.FightWayType });
            };
            UIManager.ShowModule("FightSettingPanel2", param);
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _grid = transform.Find("grid").GetComponent<UIGrid>();
            _scrollView = transform.Find("scrollView").GetComponent<UIScrollView>();
        }
    }
}
