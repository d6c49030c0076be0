/*
 * Keeps a user info panel's fight power and level labels current. OnEnable subscribes to title,
 * honor, fight and level events, starts a once-per-second tick and fills both labels immediately,
 * and OnDisable undoes each of these. Title and honor changes rebuild the matching display under
 * the container. The tick forces a fight refresh and a strongest-formation update after ten
 * seconds with no fight refresh.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Hotfix;
using Dalnoro.App.Util;
using Dalnoro.App.Fight;
using Dalnoro.Defined;
namespace Dalnoro.Module
{
    public class UserSimpleInfoContainerExtend : IGameHotFixItemInterface
    {
        /// <summary>
        /// Assigned from outside; title and honor updates are ignored while it is null.
        /// </summary>
        public UserSimpleInfoContainer container;
        /// <summary>
        /// Counts seconds since the fight label was last refreshed. RefreshFight resets it to 0, so
        /// each fight update event restarts the ten-second count.
        /// </summary>
        int _times;

        private UILabel _fightLabel;
        private UILabel _lvtLabel;

        public override void Awake()
        {
            this._fightLabel = transform.Find("FightLabel").GetComponent<UILabel>();
            this._lvtLabel = transform.Find("Panel/LvLabel").GetComponent<UILabel>();
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            HotfixUserManager.OnTitleUpdate -= OnTitleUpdate;
            HotfixUserManager.OnHonorUpdate -= OnHonorUpdate;
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            HotFormationHandler.OnUpdateFight -= OnUpdateFight;
            Dalnoro.App.User.UserManager.OnLevelUpgrade -= OnLevelUpgrade;
        }

        void OnHonorUpdate(uint obj)
        {
            if (container != null)
            {
                HotfixUIUtil.AddHonor(container.transform.Find("HonorShowExtend"), HotfixUserManager.honorId, false, 2, 1);
            }
        }

        void OnTitleUpdate(uint obj)
        {
            if(container != null)
            {
                Dalnoro.App.UI.UIUtil.AddTitle(container.transform.Find("TitleShowExtend"), HotfixUserManager.titleId, false, 2, 1);
            }
        }

        public override void OnEnable()
        {
            HotfixUserManager.OnTitleUpdate += OnTitleUpdate;
            HotfixUserManager.OnHonorUpdate += OnHonorUpdate;

            HotFormationHandler.OnUpdateFight += OnUpdateFight;
            Dalnoro.App.User.UserManager.OnLevelUpgrade += OnLevelUpgrade;
            Tick.AddSecondsInvoke(SecondsInvoke);
            RefreshFight();
            // The handler ignores its arguments, so zeros are passed just to fill the level label.
            OnLevelUpgrade(0, 0);
        }

        private void OnLevelUpgrade(uint arg1, uint arg2)
        {
            _lvtLabel.text = Dalnoro.App.User.UserManager.level.ToString();
        }

        void OnUpdateFight()
        {
            RefreshFight();
        }

        void SecondsInvoke()
        {
            _times++;
            // Ticks 1 through 9 only count. On the tenth tick RefreshFight sets _times back to 0,
            // so the forced refresh repeats every ten seconds while no update event arrives.
            if (_times >= 10)
            {
                RefreshFight();
                HotFormationHandler.UpdateStrongestFormationFight(null);
            }
        }

        void RefreshFight()
        {
            _times = 0;
            _fightLabel.text = FightManager.formationHandler.GetFightPower(54).ToString();
        }

        public override void Start()
        {
        }
    }
}
