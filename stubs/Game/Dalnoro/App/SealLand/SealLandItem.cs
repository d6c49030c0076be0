// Stand-in for the client's UI component SealLandItem: kept to what the hot-fix uses.
// The fight and sweep requests' commands are the stand-in's own (src names none); its fight and mop-up buttons start them.
// The parts' child names (fiffLabel, scrollView, fightBtn, mopUpBtn), _fightBtn and _mopUpBtn are the stand-in's own.
// Left empty: SetAwardInfo, OnMopUpBtnClick, OnFightBtnClick, RefreshUI (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Module;
using Qingame.Sproto;
using UnityEngine;

namespace Dalnoro.App.SealLand
{
    public class SealLandItem : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
            UIEventListener.Get(_fightBtn).onClick += OnFightBtnClick;
            UIEventListener.Get(_mopUpBtn).onClick += OnMopUpBtnClick;
        }

        public virtual void RefreshUI()
        {
        }

        public virtual void OnMopUpBtnClick(GameObject go)
        {
        }

        public virtual void OnFightBtnClick(GameObject go)
        {
        }

        public static void SetAwardInfo(SealLandPanel source, bool isPass)
        {
        }

        public SealLandItemInfo Info;

        public const string FightCommand = "sealLand.fight";
        public const string SweepCommand = "sealLand.sweep";

        private void EnterFight(FightParam param)
        {
            SocketConnection.SendAsync(FightCommand, new SpTable("Camp", Info.sealLandInfo.camp, "Id", Info.definition.id), result =>
            {
                SealLandManager.fightTimes++;
                SealLandManager.OnSealLandFight?.Invoke(result.Data["IsWin"] != null && result.Data["IsWin"].AsBoolean(), Info.sealLandInfo.camp, Info.definition.id);
            });
        }

        // Only heroes of the land's camp may fight there.
        private bool OnFilterHeroList(HeroInfo hero)
        {
            return hero.definition != null && hero.definition.camp == Info.sealLandInfo.camp;
        }

        private void OnSweepBack(int times, object data)
        {
            SocketConnection.SendAsync(SweepCommand, new SpTable("Camp", Info.sealLandInfo.camp, "Id", Info.definition.id, "Times", times), result => SealLandManager.sweepTimes += times);
        }

        private UILabel _fiffLabel;

        private ListCache<CommonIcon> _iconList;

        private UIScrollView _scrollView;

        private SweepSetInfo _sweepSet;

        private GameObject _fightBtn;

        private GameObject _mopUpBtn;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _fiffLabel = transform.Find("fiffLabel").GetComponent<UILabel>();
            _scrollView = transform.Find("scrollView").GetComponent<UIScrollView>();
            _fightBtn = transform.Find("fightBtn").gameObject;
            _mopUpBtn = transform.Find("mopUpBtn").gameObject;
        }
    }
}
