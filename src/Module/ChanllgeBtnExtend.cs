/*
 * Switches four effect objects under fixed child paths according to whether the duplicate is open:
 * the two "Quan" effects show when it is open and the two "Huo_1" effects show when it is closed.
 * The state is set once in Awake and again after each OnAdventureFinish or OnAdventureSwpet event,
 * which are only listened to while the object is enabled.
 */
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Util;

namespace Dalnoro.Module {
    class ChanllgeBtnExtend : IGameHotFixItemInterface {

        GameObject _effect1;
        GameObject _effect2;
        GameObject _effect3;
        GameObject _effect4;

        public override void Awake() {
            _effect1 = base.transform.Find( "BOTTOM_RIGHT/Panel/Tween/AdventureButton/Quan" ).gameObject;
            _effect2 = base.transform.Find( "Centre/Fight/BossButton/Quan" ).gameObject;
            _effect3 = base.transform.Find( "BOTTOM_RIGHT/Panel/Tween/AdventureButton/Huo_1" ).gameObject;
            _effect4 = base.transform.Find( "Centre/Fight/BossButton/Huo_1" ).gameObject;

            // All four child paths must exist, since Awake reads gameObject from each Find result
            // before refreshing.
            RefreshEffect();
        }

        void RefreshEffect() {
            bool isOpen = DuplicateOpenUtil.IsDuplicateOpen();
            _effect1.SetActive( isOpen );
            _effect2.SetActive( isOpen );
            _effect3.SetActive( !isOpen );
            _effect4.SetActive( !isOpen );
        }

        void OnAdventureFinish( BattleResultInfo info ) {
            RefreshEffect();
        }

        void OnAdventureSwpet( DuplicateAutoPlayInfo resultInfo ) {
            RefreshEffect();
        }

        public override void OnDestory() { }

        public override void OnDisable() {
            DuplicateManager.adventureHandler.OnAdventureFinish -= OnAdventureFinish;
            DuplicateManager.adventureHandler.OnAdventureSwpet -= OnAdventureSwpet;
        }

        public override void OnEnable() {
            DuplicateManager.adventureHandler.OnAdventureFinish += OnAdventureFinish;
            DuplicateManager.adventureHandler.OnAdventureSwpet += OnAdventureSwpet;
        }

        public override void Start() { }
    }
}
