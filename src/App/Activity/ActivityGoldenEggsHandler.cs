/*
 * Keeps golden-eggs state for each activity, which is a list of opened card ids plus a final sub
 * id, in a list the handler owns. InitJson rebuilds that state from the activity's JSON keys "fd"
 * and "cd". JoinActivity applies reset, refresh and card results and raises the matching callback
 * so listeners can redraw. IsCanGet then judges a reward definition against the opened cards.
 * GetInfo creates entries lazily, so every path that touches an activity adds one, and Reset
 * empties them all.
 */
using System;
using System.Collections;
using Qingame;
using UnityEngine;
using Qingame.Sproto;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Utils;
using Dalnoro.App.TimeDate;

namespace Dalnoro.App.Activity
{
    public class ActivityGoldenEggsHandler : BaseActivityHandler
    {
        /// <summary>
        /// These values are compared with JoinActivity's param to pick which result branch runs.
        /// Buy has no branch there, so a buy result changes no state in this handler.
        /// </summary>
        public const int ResetActivity = 1;//重置活动
        public const int Card = 2;//卡牌
        public const int Buy = 3;//购买
        public const int Refresh = 4;//刷新
        /// <summary>
        /// Raised with no arguments after a reset or refresh result; listeners read the new state
        /// back through GetInfo.
        /// </summary>
        public Action OnActivityGoldenEggsReset;
        /// <summary>
        /// Raised after a card result with an object[] of { cardId (int), isCarded (bool) }, where
        /// isCarded is true when the card was already in the list.
        /// </summary>
        public Action<System.Object> OnActivityGoldenEggsCard;

        /// <summary>
        /// Holds one entry per activity id, created on demand by GetInfo and emptied only by Reset.
        /// </summary>
        List<ActivityGoldenEggsInfo> _list = new List<ActivityGoldenEggsInfo>();
        /// <summary>
        /// Returns false for null inputs and for any def.type other than 1 or 3.
        /// </summary>
        public bool IsCanGet(ActivityGoldenEggsInfo goldenEggsInfo, ActivityGoldenEggsDefinition def)
        {
            if (goldenEggsInfo == null || def == null)
            {
                return false;
            }
            switch (def.type)
            {
                // Type 1 needs every card in def.getCardList to be opened. For example, required
                // {4, 7} against opened {7, 2, 4} gives true, but against {4, 2} it fails on 7. An
                // empty required list gives true.
                case 1:
                    var sunChidList = def.getCardList;
                    for (int i = 0; i < sunChidList.Count; i++)
                    {
                        if (goldenEggsInfo.cardList.IndexOf(sunChidList[i]) == -1)
                        {
                            return false;
                        }
                    }
                    return true;
                // Type 3 only counts opened cards. With maxCard 5, five or more opened cards give
                // true; fewer fall through to false.
                case 3:
                    if (goldenEggsInfo.cardList.Count >= def.maxCard)
                    {
                        return true;
                    }
                    break;
            }

            return false;

        }
        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 10047;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            if (info == null)
            {
                return;
            }
            var goldenEggsInfo = GetInfo(info);
            // The entry is reset before parsing, so an empty json leaves it in its reset state
            // rather than keeping old cards.
            goldenEggsInfo.Reset();
            if (!string.IsNullOrEmpty(json))
            {
                // If the json does not decode to a Hashtable, table is null and the next lookup
                // throws.
                var table = JsonUtil.jsonDecode(json) as Hashtable;
                //fd 卡牌终结Id 对应
                if (table["fd"] != null)
                {
                    goldenEggsInfo.finalSubId = Convert.ToUInt32(table["fd"]);
                }
                //cd 开启卡牌列表
                if (table["cd"] != null)
                {
                    var cardDataArray = table["cd"] as ArrayList;
                    if (cardDataArray != null)
                    {
                        for (int i = 0; i < cardDataArray.Count; i++)
                        {
                            // Each entry is converted to int to match the ints JoinActivity adds.
                            // Repeated ids in the array are added as they come.
                            var cardId = Convert.ToInt32(cardDataArray[i]);
                            goldenEggsInfo.cardList.Add(cardId);
                        }
                    }
                }
            }
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            if (info == null)
            {
                return;
            }
            ActivityGoldenEggsInfo goldenEggsInfo = GetInfo(info);
            if (param != null)
            {
                if (param.Value == ResetActivity)
                {
                    // A reset also clears the claimed rewards. There is no return after this
                    // branch, but the later checks compare the same param with other values, so
                    // none of them run.
                    info.getAwardDict.Clear();
                    goldenEggsInfo.Reset();
                    goldenEggsInfo.finalSubId = (uint)paramResult1;
                    DispatchActivityGoldenEggsReset();

                }
                //刷新 
                if (param.Value == Refresh)
                {
                    // Refresh only replaces finalSubId; the opened cards and claimed rewards are
                    // kept.
                    goldenEggsInfo.finalSubId = (uint)paramResult1;
                    DispatchActivityGoldenEggsReset();
                    return;
                }

                if (param.Value == Card)
                {
                    int cardId = paramResult1;
                    // A card id already in the list is not added again; the repeat is reported to
                    // listeners through isCarded instead.
                    bool isCarded = false;
                    if (!goldenEggsInfo.cardList.Contains(cardId))
                    {
                        goldenEggsInfo.cardList.Add(cardId);

                    }
                    else
                    {
                        isCarded = true;
                    }
                    DispatchActivityGoldenEggsCard(new object[] { cardId, isCarded });

                }
            }


        }
        public ActivityGoldenEggsInfo GetInfo(ActivityInfo activity)
        {
            // Matches on activity id. A miss creates and stores a new info, so this method never
            // returns null.
            ActivityGoldenEggsInfo info = _list.Find(p => { return p.activityId == activity.id; });
            if (info == null)
            {
                info = new ActivityGoldenEggsInfo(activity);
                _list.Add(info);
            }
            return info;
        }
        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
        }

        public override void OnLoginOut()
        {

        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        public override void Reset()
        {
            _list.Clear();
        }
        /// <summary>
        /// The null check avoids invoking a delegate that has no subscribers.
        /// </summary>
        void DispatchActivityGoldenEggsReset()
        {
            if (OnActivityGoldenEggsReset != null)
            {
                OnActivityGoldenEggsReset();
            }
        }
        void DispatchActivityGoldenEggsCard(object obj)
        {
            if (OnActivityGoldenEggsCard != null)
            {
                OnActivityGoldenEggsCard(obj);
            }
        }

    }
}
