/*
 * Attaches a BattleInfoPanelHurtAward hotfix item to the "HurtBox" child in Awake, and on Init
 * decides whether to show it. The box is shown and initialised only when all of these hold: the
 * current scene's extra data is a SceneFightInfo with fightWayType 57, the time-limit boss
 * activity has info and a non-empty noGetedList, and one of that activity's related activities has
 * type "pilePrize". In every other case the box is hidden.
 */
using Dalnoro.Hotfix;
using Qingame.XLua;
using Dalnoro.App.Scene;
using Dalnoro.App.Fight;
using Dalnoro.App.Activity;
using Qingame;

namespace Dalnoro.Module {
    public class BattleInfoPanelEx : IGameHotFixItemInterface {
        
        BattleInfoPanelHurtAward _hurtAward;

        public override void Awake() {
            HotfixItem hurtBoxItem = base.transform.Find( "HurtBox" ).AddComponent<HotfixItem>();
            hurtBoxItem.InitWithHotfixName( typeof( BattleInfoPanelHurtAward ).Name );
            _hurtAward = hurtBoxItem.panel as BattleInfoPanelHurtAward;
        }

        public void Init() {
            if( null != SceneManager.currentInfo.extendData && SceneManager.currentInfo.extendData is SceneFightInfo ) {
                if( ( SceneManager.currentInfo.extendData as SceneFightInfo ).fightWayType == 57 ) {
                    if( null != HotfixActivityManager.activityTimeLimitBossHandler.activityInfo && HotfixActivityManager.activityTimeLimitBossHandler.noGetedList.Count > 0 ) {
                        ActivityInfo info = HotfixActivityManager.activityTimeLimitBossHandler.activityInfo;
                        if( null != info.definition.relationIds && info.definition.relationIds.Length > 0 ) {
                            // The first related activity of type "pilePrize" is used, and later
                            // ones are not checked.
                            for( int i = 0 ; i < info.definition.relationIds.Length ; i++ ) {
                                ActivityInfo relatedInfo = ActivityManager.GetActivityInfo( info.definition.relationIds[ i ] );
                                if( relatedInfo.definition.type == "pilePrize" ) {
                                    _hurtAward.gameObject.SetActive( true );
                                    _hurtAward.Init( relatedInfo );
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            // Every case that did not return above ends here, so a reused panel also hides a box
            // that an earlier Init showed.
            _hurtAward.gameObject.SetActive( false );
        }

        public override void OnDestory() {}
        public override void OnDisable() {}
        public override void OnEnable() {}
        public override void Start() {}
    }
}
