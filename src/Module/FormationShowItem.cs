/*
 * A loop-list row that shows up to three formation groups for one fight mode, their total fight
 * power, and a button that opens that mode's save screen. RefreshUI reads everything from
 * Info.formationInfoHandler. It runs when the base class refreshes, when the regular, top arena,
 * fair arena or champion handlers raise their save events, and after the manage button's save
 * callback. Those subscriptions are added in OnEnable and removed in OnDisable, so a row that is
 * disabled is not redrawn. GetLength is also what FormationShowSv uses to place rows.
 */
using Qingame.Sproto;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Arena;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using UnityEngine;
using Dalnoro.Module;
using Dalnoro.Hotfix;
using Dalnoro.App.Activity;
using Dalnoro.App.Shop;

namespace Dalnoro.Module
{
    internal class FormationShowItem : LoopBaseItemInHotfix<FormationShowInfo>
    {
        public UILabel fightWayLabel;
        private UILabel fightPower;
        private GameObject modBtn;
        private UIWidget bg;
        private List<FormationShowGroup> formationShows = new List<FormationShowGroup>();
        /// <summary>
        /// Row height used when a handler has more than one formation.
        /// </summary>
        public static int height2 = 326;
        public static int height1 = 150;
        public float GetLength(FormationShowInfo info)
        {
            // The height depends only on the info passed in: formationNumber 1 gives 150, and 2 or
            // 3 gives 326.
            if (info.formationInfoHandler.formationNumber == 1)
            {
                return height1;
            }
            return height2;
        }
        public override void Awake()
        {
            base.Awake();
            modBtn = transform.Find("ManageButton").gameObject;
            fightPower = transform.Find("powerLabel").GetComponent<UILabel>();
            fightWayLabel = transform.Find("typeName").GetComponent<UILabel>();
            // The containers are added in order, so list index i is Container i, and at most three
            // groups can be shown.
            formationShows.Add(HotfixUIUtil.GetOrAddHotfixItemComponent<FormationShowGroup>(transform.Find("FormationGroup/Container0")));
            formationShows.Add(HotfixUIUtil.GetOrAddHotfixItemComponent<FormationShowGroup>(transform.Find("FormationGroup/Container1")));
            formationShows.Add(HotfixUIUtil.GetOrAddHotfixItemComponent<FormationShowGroup>(transform.Find("FormationGroup/Container2")));
            bg = transform.Find("Bg").GetComponent<UIWidget>();
        }
        public override void RefreshUI()
        {
            base.RefreshUI();
            bg.height = (int)GetLength(Info);
            fightWayLabel.text = Info.formationInfoHandler.name;
            for (int i = 0; i < formationShows.Count; i++)
            {
                // For example, with formationNumber 2, containers 0 and 1 are filled from
                // GetHeros(0 or 1) and GetPet(0 or 1), and container 2 is hidden.
                if (i < Info.formationInfoHandler.formationNumber)
                {
                    formationShows[i].gameObject.SetActive(true);
                    formationShows[i].Init(Info.formationInfoHandler.GetHeros(i), Info.formationInfoHandler.GetPet(i));
                }
                else
                {
                    formationShows[i].gameObject.SetActive(false);
                }
            }
            int power = 0;
            // Power is added up over formationNumber, not over the visible containers.
            for (int i = 0; i < Info.formationInfoHandler.formationNumber; i++)
            {
                power += Info.formationInfoHandler.GetFightPower(i);
            }
            fightPower.text = power.ToString();
        }

        public override void OnDestory()
        {
            base.OnDestory();
        }

        public override void OnEnable()
        {
            base.OnEnable();
            UIEventListener.Get(modBtn).onClick += OnClickSaveFormation;
            FightManager.formationHandler.OnFormationSave += OnSave;
            Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.OnFormationSave += OnSave2;
            Dalnoro.App.FairArena.FairArenaManager.OnFormationSave += OnSave2;
            Dalnoro.App.Arena.ArenaManager.championHandler.OnFormationSave += OnSave2;
        }
        public override void OnDisable()
        {
            base.OnDisable();
            UIEventListener.Get(modBtn).onClick -= OnClickSaveFormation;
            FightManager.formationHandler.OnFormationSave -= OnSave;
            Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.OnFormationSave -= OnSave2;
            Dalnoro.App.FairArena.FairArenaManager.OnFormationSave -= OnSave2;
            Dalnoro.App.Arena.ArenaManager.championHandler.OnFormationSave -= OnSave2;
        }

        private void OnSave2()
        {
            RefreshUI();
        }

        private void OnSave(FightSettingInfo obj)
        {
            RefreshUI();
        }

        public override void OnItemSelected(bool flag)
        {
            base.OnItemSelected(flag);
        }
        public override void PlayStartTween(float delay, float time)
        {
            base.PlayStartTween(delay, time);
        }
        public override void Start()
        {
            base.Start();
        }
        public void OnClickSaveFormation(GameObject btn)
        {
            // Sets LockFormationUtil.isOnBack before the handler opens its save screen; the
            // callback redraws this row when saving reports back.
            LockFormationUtil.isOnBack = true;
            Info.formationInfoHandler.OnClickSave(
                (f) =>
                {
                    RefreshUI();
                }
                );
        }
    }
}
