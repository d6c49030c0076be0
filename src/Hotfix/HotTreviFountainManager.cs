/*
 * Replaces the wish-pool draw request. It sends the pool type and the draw count to the server as
 * "c4007". When the reply arrives, the returned grid ids are turned into a list of grid
 * definitions, and TreviFountainManager dispatches that list. On the way, the reply also
 * overwrites the cached award grids for that pool, appends rare grids to the table definition, and
 * sets or clears an ActivityId marker in each entry's passHotData. The panel and the quest process
 * later read that marker to apply activity boosts.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Enums;
using wxb;
using Qingame;

using UnityEngine;
using Qingame.Sproto;
using Dalnoro.App.Net;
using Dalnoro.App.TreviFountain;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.App.Utils;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 许愿池
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(TreviFountainManager))]
    public class HotTreviFountainManager
    {
       
        [ReplaceFunction]
        public static void TakeTurningReq(TreviFountainType type, uint times)
        {
            Debug.Log("++++++++++++TakeTurningReq");
          

            // Runs when the reply arrives. A reply with no data or no Type is dropped, and a reply
            // with no GridList does nothing either, so in those cases no award is dispatched.
            Action<SpRpcResult> action = a => {
                if((a.Data==null)|| (a.Data["Type"] == null))
                {
                    return;
                }

                if ((a.Data)["GridList"] != null)
                {
                    // The pool type from the reply replaces the requested one, so the cache key
                    // and the dispatched type follow the server.
                    type = (TreviFountainType)(int)(a.Data["Type"]).AsByte();

                    List<uint> gridList = ((SpObject)(a.Data)["GridList"]).ToUintList();
                    List<uint> listActivie= ((SpObject)(a.Data)["ActivityId"]).ToUintList();
                  
                    TreviFountainManager.rollingAwardGrid[type] = gridList;

                    TreviTableInfo infoList = TreviFountainManager.TryGetTurntableInfoList(type);

                    List<TreviGroupDefinition> haveList = new List<TreviGroupDefinition>();
                    for (int i = 0; i < gridList.Count; i++)
                    {
                        // A grid id with no matching definition in the cached table is skipped, so
                        // haveList can be shorter than gridList.
                        TreviGroupDefinition info = infoList.gridDefList.Find(p => p.id == gridList[i]);
                        if (info is object)
                        {
                            // The same grid can come up more than once. The first hit uses the
                            // shared table definition. Each repeat gets its own copy from
                            // CopyUtil's private PriCopyOjbect, so the ActivityId marker set below
                            // can differ between drawn entries.
                            if (haveList.IndexOf(info) == -1)
                                haveList.Add(info);
                            else
                            {
                                TreviGroupDefinition copyInfo = ClassPrivateTool.CallStaticMethod(typeof(CopyUtil), "PriCopyOjbect", new object[] { info }) as TreviGroupDefinition;
                                haveList.Add(copyInfo);
                                info = copyInfo;
                            }

                            // Rare ids are appended on every hit, repeats included.
                            if (info.coreItem > 0)
                                infoList.definition.rareGridId.Add(info.id);

                            if (listActivie == null)
                            {
                                if (info.passHotData.ContainsKey("ActivityId"))
                                {
                                    info.passHotData.Remove("ActivityId");
                                }
                              
                            }
                            else if (listActivie.IndexOf(info.id) == -1)
                            {
                                if (info.passHotData.ContainsKey("ActivityId"))
                                {
                                    info.passHotData.Remove("ActivityId");
                                }
                            }
                            else
                            {
                                // Each id in the ActivityId list marks one entry and is then
                                // removed from the list, so it is used only once. Example: grids
                                // [5, 5] with ActivityId [5] mark the first 5, and the copy made
                                // for the second 5 loses the marker.
                                info.passHotData["ActivityId"]="1";
                                listActivie.Remove(info.id);
                            }

                          
                        }
                    }

                    // Passes the pool type, the requested times and the built list to
                    // TreviFountainManager's private DispatchGetAward.
                    ClassPrivateTool.CallStaticMethod(typeof(TreviFountainManager), "DispatchGetAward", new object[] { type, times, haveList });
                }
            };

            // Nothing is cached or dispatched at send time; all state changes happen in the
            // callback above.
            SocketConnection.SendAsyncDiscRetry("c4007", new SpTable(new object[]
            {
                "Type", (byte)type,
                "Times", times,
            }), action, null);
        }

    }
}
