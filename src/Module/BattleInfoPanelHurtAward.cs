/*
 * Tracks damage dealt to the single non-member fight unit and shows progress toward the tiered
 * damage rewards of a pilePrize activity. Init stores the activity, looks up the unit and
 * refreshes the display. If the unit does not exist yet, the OnUnitCreate subscription made in
 * OnEnable retries the lookup; once the unit is found, the panel listens to OnUnitHurt for that
 * unit's cell. Damage is the unit's max HP at lookup time minus its current HP, floored at 0.
 * OnDisable drops all subscriptions and forgets the unit.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.Fight;
using Dalnoro.Enums;
using Dalnoro.App.Unit;
using Dalnoro.App.Activity;
using System.Collections.Generic;
using Dalnoro.App.Scene;
using Dalnoro.App.Utils;
using Dalnoro.App.UI;
using Dalnoro.App.Award;

namespace Dalnoro.Module {
    public class BattleInfoPanelHurtAward : IGameHotFixItemInterface {

        FightUnitMobile _moblie;
        UILabel _boxLabel;
        UIProgressBar _bar;
        UILabel _proLabel;
        GameObject _box;
        ActivityInfo _pilePrize;

        /// <summary>
        /// The maxHp captured when the unit is found; it is the baseline for every damage figure.
        /// </summary>
        long _hpMax;

        public override void Awake() {
            _boxLabel = base.transform.Find( "BoxLabel" ).GetComponent<UILabel>();
            _bar = base.transform.Find( "Bar" ).GetComponent<UIProgressBar>();
            _proLabel = _bar.transform.Find( "ProLabel" ).GetComponent<UILabel>();
            _box = base.transform.Find( "Box" ).gameObject;
        }

        public void Init( ActivityInfo info ) {
            _pilePrize = info;

            InitMoblie();
            RefreshHurt();
        }

        public override void OnDestory() { }

        public override void OnDisable() {
            UIEventListener.Get( _box ).onClick -= OnBoxClick;
            FightUnitManager.OnUnitCreate -= OnUnitCreate;
            FightUnitManager.OnUnitHurt -= OnUnitHurt;
            _moblie = null;
        }

        public override void OnEnable() {
            UIEventListener.Get( _box ).onClick += OnBoxClick;
            FightUnitManager.OnUnitCreate += OnUnitCreate;
        }

        void OnBoxClick( GameObject go ) {
            if( null != _moblie && null != _pilePrize ) {
                UIManager.ShowModule( "AwardPreviewPanel" , GetPreviewInfo() );
            }
        }

        /// <summary>
        /// Walks the tiers in list order, adding the awards of each tier still in noGetedList and
        /// merging entries that share type and id. It stops after the first such tier whose stepMax
        /// exceeds the damage, so that tier's awards are included. Example: with tiers of stepMax
        /// 100 and 200 and damage 150, the awards of both tiers are summed. The description comes
        /// from the last tier visited.
        /// </summary>
        AwardPreviewInfo GetPreviewInfo() {
            List<PilePrizeInfo> pileList = HotfixActivityManager.activityTimeLimitBossHandler.GetPileList( _pilePrize );
            long hurt = _hpMax - _moblie.hp;
            if( hurt <= 0 ) {
                hurt = 0;
            }
            List<AwardInfoDefinition> awards = new List<AwardInfoDefinition>();
            PilePrizeInfo pilePrizeInfo = null;
            for( int i = 0 ; i < pileList.Count ; i++ ) {
                PilePrizeInfo info = pileList[ i ];
                pilePrizeInfo = info;
                if( HotfixActivityManager.activityTimeLimitBossHandler.noGetedList.Contains( info.Definition.subId ) ) {
                    for( int j = 0 ; j < info.Definition.getList.list.Count ; j++ ) {
                        AwardInfoDefinition award = info.Definition.getList.list[ j ];
                        AwardInfoDefinition mergedAward = awards.Find( ( p ) => { return p.type == award.type && p.id == award.id; } );
                        if( mergedAward == null ) {
                            mergedAward = new AwardInfoDefinition() {
                                id = award.id ,
                                type = award.type
                            };
                            awards.Add( mergedAward );
                        }
                        mergedAward.count += award.count;
                    }
                    if( hurt < info.Definition.stepMax ) {
                        break;
                    }
                }
            }
            return new AwardPreviewInfo() {
                hasGetAward = false ,
                canGetAward = false ,
                titleText = LangDefined.GetText( "伤害奖励" ) ,
                desText = pilePrizeInfo.Definition.des ,
                list = awards
            };
        }

        void OnUnitHurt( FightHpChangeInfo obj ) {
            if( null != _moblie && _moblie.cellIndex == obj.cellIndex ) {
                RefreshHurt();
            }
        }

        /// <summary>
        /// Counts the unclaimed tiers up to and including the first whose stepMax exceeds the
        /// damage, and measures progress against the last tier visited. Example: tiers at 100, 200
        /// and 300, all unclaimed, with damage 150: the loop stops at the 200 tier, so the box
        /// shows x2, the bar is 150/200 = 0.75, and the text shows 150 against 200. With no unit,
        /// damage counts as 0.
        /// </summary>
        void RefreshHurt() {
            long hurt = 0;
            if( null != _moblie ) {
                hurt = _hpMax - _moblie.hp;
                if( hurt <= 0 ) {
                    hurt = 0;
                }
            }

            List<PilePrizeInfo> pileList = HotfixActivityManager.activityTimeLimitBossHandler.GetPileList( _pilePrize );
            PilePrizeInfo stepInfo = null;
            int haveGetNum = 0;
            for( int i = 0 ; i < pileList.Count ; i++ ) {
                PilePrizeInfo info = pileList[ i ];
                stepInfo = info;
                if( HotfixActivityManager.activityTimeLimitBossHandler.noGetedList.Contains( info.Definition.subId ) ) {
                    haveGetNum++;
                    if( hurt < info.Definition.stepMax ) {
                        break;
                    }
                }
            }

            if( null != stepInfo ) {
                this._boxLabel.text = string.Format( "x{0}" , haveGetNum );
                _bar.value = ( hurt ) / ( float ) stepInfo.Definition.stepMax;
                this._proLabel.text = string.Format( "{0}/{1}" , TextUtil.ShowGetNum( hurt ) , TextUtil.ShowGetNum( stepInfo.Definition.stepMax ) );
            }
        }

        void OnUnitCreate( FightLogInfo obj ) {
            InitMoblie();
        }

        /// <summary>
        /// Returns early once a unit is held, so the first non-member unit found stays tracked
        /// until OnDisable clears it. Removing the handler before adding it keeps a single
        /// OnUnitHurt handler.
        /// </summary>
        void InitMoblie() {
            if( null != _moblie ) {
                return;
            }
            _moblie = FightUnitManager.list.Find( ( p ) => { return p.isMember == false; } );
            if( null != _moblie ) {
                _hpMax = _moblie.maxHp;
                FightUnitManager.OnUnitHurt -= OnUnitHurt;
                FightUnitManager.OnUnitHurt += OnUnitHurt;
                RefreshHurt();
            }
        }

        public override void Start() { }
    }
}
