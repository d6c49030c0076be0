/*
 * Shows an opponent's defensive hero lineups in up to three rows of hero icons. Awake builds one
 * icon list for each of the first three grid children. Init reads a user id and a score from its
 * argument and looks up a rank-ratio definition for that score. That definition decides whether
 * red and blue lineups are shown or one lineup from the opponent defence cache. A missing red
 * lineup triggers a formation request, and OnDefenceInfoBack (subscribed only while enabled) fills
 * the matching row when data for this user arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Loader;
using Dalnoro.App.Fight;
using Dalnoro.Enum;

namespace Dalnoro.Module
{
    /// <summary>
    /// 天梯对手回合阵况详情
    /// </summary>
    internal class TopArenaFightListDetailPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Row index by fight way, as OnDefenceInfoBack maps them: 0 is red (or the single lineup),
        /// 1 is blue and 2 is gold.
        /// </summary>
        List<ListCache<CommonIcon>> Heross;

        private uint _userId;
        private uint _score;
        /// <summary>
        /// Both fight ways go into one ReqFormation call, so red and blue answers come back through
        /// OnDefenceInfoBack.
        /// </summary>
        private static int[] multiFightWay = new int[] { FightWayType.TOP_ARENA_RED, FightWayType.TOP_ARENA_BLUE };
        public override void Awake()
        {
            Heross = new List<ListCache<CommonIcon>>();

            Transform gridTra = transform.Find("Scroll View/Grid");

            // Precondition: the grid has at least three children, each with a FightHeroContainer
            // child.
            for (int i = 0; i < 3; i++)
            {
                var _leftHeroList = new ListCache<CommonIcon>(null);
                Heross.Add(_leftHeroList);

                Transform leftTra = gridTra.GetChild(i).Find("FightHeroContainer");

                for (int j = 0; j < leftTra.childCount; j++)
                {
                    // Each container child becomes one icon slot, kept in child order.
                    CommonIcon icon = GameObjectPoolManager.iconCache.AddComponent(leftTra.GetChild(j).gameObject);
                    _leftHeroList.Add(icon);
                }
            }
        }

        public override void Init(object obj = null,bool isResume = false)
        {
            // Rows 0 and 1 are emptied first, so the previous opponent's heroes are gone while new
            // data loads.
            TopArenaUtil.SetHeroList(null, Heross[0]);
            TopArenaUtil.SetHeroList(null, Heross[1]);
            // Expects {userId, score}. Any other argument leaves _userId and _score from the
            // previous Init, and Convert.ToUInt32 throws on negative or non-numeric values.
            if (obj is object[])
            {
                var tempObj = obj as object[];
                if (tempObj.Length == 2)
                {
                    _userId = Convert.ToUInt32(tempObj[0]);
                    _score = Convert.ToUInt32(tempObj[1]);
                }
            }
            // The rank argument is fixed at 0, so the score selects the definition. A null
            // definition leaves both rows empty.
            var def = TopArenaDefined.GetInstance().GetRankRatioDefByScoreAndRank(_score, 0);
            if (def != null)
            {
                // 红蓝
                if (def.teamNum == 3)
                {
                    // Blue is read from the cache only after red is found there. If red is
                    // missing, both are requested and filled later by OnDefenceInfoBack.
                    ArenaDefenceInfo info;
                    if (HotfixArenaManager.topArenaHandler.HasFormatin(_userId, FightWayType.TOP_ARENA_RED, out info))
                    {
                        TopArenaUtil.SetHeroList(info.heros, Heross[0]);

                        if (HotfixArenaManager.topArenaHandler.HasFormatin(_userId, FightWayType.TOP_ARENA_BLUE, out info))
                        {
                            TopArenaUtil.SetHeroList(info.heros, Heross[1]);
                        }
                    }
                    else
                    {
                        HotfixArenaManager.topArenaHandler.ReqFormation(_userId, multiFightWay);
                    }
                }
                else
                {
                    // Other team counts show one lineup in row 0. Nothing is requested when it is
                    // not cached.
                    ArenaDefenceInfo info;
                    if (HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(_userId, out info))
                    {
                        TopArenaUtil.SetHeroList(info.heros, Heross[0]);
                    }
                }
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnDisable()
        {
            // Unsubscribing mirrors OnEnable, so a hidden panel gets no updates and re-enabling
            // does not attach the handlers twice.
            FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
            FightManager.formationHandler.OnPvpDefenceInfoBackError -= OnPvpDefenceInfoBackError;
            for (int i = 0; i < Heross.Count; i++)
            {
                Heross[i].OnDisable();
            }
        }

        public override void OnEnable()
        {
            FightManager.formationHandler.OnDefenceInfoBack += OnDefenceInfoBack;
            FightManager.formationHandler.OnPvpDefenceInfoBackError += OnPvpDefenceInfoBackError;
        }

        /// <summary>
        /// The formation handler's event is shared, so answers for other user ids are ignored. A
        /// gold answer lands in row 2, although Init never clears or requests that row.
        /// </summary>
        public void OnDefenceInfoBack(ArenaDefenceInfo arenaDefenceInfo)
        {
            if (arenaDefenceInfo.userId == _userId && arenaDefenceInfo.fightWayType == FightWayType.TOP_ARENA_RED)
            {
                TopArenaUtil.SetHeroList(arenaDefenceInfo.heros, Heross[0]);
            }
            if (arenaDefenceInfo.userId == _userId && arenaDefenceInfo.fightWayType == FightWayType.TOP_ARENA_BLUE)
            {
                TopArenaUtil.SetHeroList(arenaDefenceInfo.heros, Heross[1]);
            }
            if (arenaDefenceInfo.userId == _userId && arenaDefenceInfo.fightWayType == FightWayType.TOP_ARENA_GOLD)
            {
                TopArenaUtil.SetHeroList(arenaDefenceInfo.heros, Heross[2]);
            }
        }
        /// <summary>
        /// Load errors are ignored, and rows keep whatever Init left in them.
        /// </summary>
        public void OnPvpDefenceInfoBackError(uint userid)
        {

        }
    }
}
