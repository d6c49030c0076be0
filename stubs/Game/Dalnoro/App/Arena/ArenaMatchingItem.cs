// Stand-in for the client's UI component ArenaMatchingItem: kept to what the hot-fix uses.
// Init keeps the rival shown and the arena type; Awake wires its AttackButton (src reads its Label) to the attack, which
// opens the fight setting with the rival, whose go challenges it (OnAttackBtnClick is the stand-in's own name).
// Left empty: OnUserInfoResult (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.App.Arena
{
    public class ArenaMatchingItem : MonoBehaviour
    {
        private void Awake()
        {
            UIEventListener.Get(transform.Find("AttackButton").gameObject).onClick += OnAttackBtnClick;
        }

        public virtual void OnUserInfoResult(UserInfo obj)
        {
        }

        public virtual void Init(ArenaPlayerInfo info, byte type)
        {
            _info = info;
            _arenaType = type;
        }

        private void OnAttackBtnClick(GameObject go)
        {
            FightParam param = new FightParam(UnitFightWayType.ARENA, _info);
            param.goCallBack = ArenaManager.arenaHandler.ReqChallenge;
            UIManager.ShowModule("FightSettingPanel2", param);
        }

        private object _arenaType;

        private ArenaPlayerInfo _info;
    }
}
