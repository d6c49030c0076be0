/*
 * Holds per-activity state for a layered draw: the selected index, the index drawn when the last
 * layer was completed, the current layer and the indices drawn on this layer. InitJson restores
 * this state from the server. JoinActivity applies the results of select requests (param 1) and
 * draw requests (param 2) and raises OnSelectAward or OnDrawBack. GetDefByLayer picks the child
 * definition for the current layer. State is created lazily by GetDrawInfo and dropped on Reset
 * and logout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    public class ActivityDrawInfo
    {
        public int selectIndex;
        public int bigIndex;
        /// <summary>
        /// Starts at 1 so that a fresh record matches the definition with layer 1; history lists
        /// the indices drawn on the current layer.
        /// </summary>
        public int layer = 1;
        public List<int> history = new List<int>();
    }

    public class ActivityDrawHandler : BaseActivityHandler
    {
        private Dictionary<uint, ActivityDrawInfo> _dict = new Dictionary<uint, ActivityDrawInfo>();

        public System.Action<uint> OnSelectAward = null;
        public System.Action<uint, int> OnDrawBack = null;

        /// <summary>
        /// Compared with JoinActivity's param to tell a select request from a draw request.
        /// </summary>
        public static int JoinSelectParam = 1;
        public static int JoinDrawParam = 2;

        /// <summary>
        /// Never returns null: a missing id gets a fresh record, with layer 1, which is stored.
        /// </summary>
        public ActivityDrawInfo GetDrawInfo(uint id)
        {
            ActivityDrawInfo drawInfo = null;
            if (!_dict.TryGetValue(id, out drawInfo))
            {
                drawInfo = new ActivityDrawInfo();
                _dict.Add(id, drawInfo);
            }
            return drawInfo;
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
            
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            
            return 0;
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
            
            if (info != null && !string.IsNullOrEmpty(json))
            {
                Hashtable hash = JsonUtil.jsonDecode(json) as Hashtable;
                if (hash != null)
                {
                    ActivityDrawInfo drawInfo = GetDrawInfo(info.id);
                    // History is replaced each time, but layer ("l") and selectIndex ("c") are
                    // overwritten only when their keys are present, so absent keys keep the
                    // previous values; "hl" supplies the history.
                    drawInfo.history.Clear();
                    if (hash["l"] != null)
                    {
                        drawInfo.layer = Convert.ToInt32(hash["l"]);
                    }
                    if(hash["c"] != null)
                    {
                        drawInfo.selectIndex = Convert.ToInt32(hash["c"]);
                    }
                    if(hash["hl"] != null)
                    {
                        ArrayList historyList = hash["hl"] as ArrayList;
                        if(historyList != null)
                        {
                            foreach (var item in historyList)
                            {
                                drawInfo.history.Add(Convert.ToInt32(item));
                            }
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
            if (!object.Equals(param, null) && param != null && param.HasValue)
            {
                ActivityDrawInfo drawInfo = GetDrawInfo(info.id);
                int p = param.Value;
                if (p == JoinSelectParam)
                {
                    if (param2 != null && param2.HasValue && !Equals(param2, null))
                    {
                        drawInfo.selectIndex = param2.Value;
                    }
                    // A new selection clears the index kept from the last layer completion.
                    if(drawInfo.bigIndex != 0)
                    {
                        drawInfo.bigIndex = 0;
                    }
                    DispatchSelectAward(info.id);
                }
                else if (p == JoinDrawParam)
                {
                    // Every draw increments the activity step, whatever its outcome.
                    info.step++;
                    // paramResult1 == 1 marks a draw that completes the layer: the layer number
                    // rises and the selection resets to 0.
                    if (paramResult1 == 1)
                    {
                        drawInfo.layer++;
                        drawInfo.selectIndex = 0;
                    }

                    if (param2 != null && param2.HasValue && !Equals(param2, null))
                    {
                        // On a layer completion the index is added and the history is then cleared
                        // at once, so the new layer starts empty and the index is kept in bigIndex
                        // instead. The callback fires only when param2 carries the drawn index.
                        drawInfo.history.Add(param2.Value);
                        if (paramResult1 == 1)
                        {
                            drawInfo.history.Clear();
                            drawInfo.bigIndex = param2.Value;
                        }
                        DispatchDrawBack(info.id, param2.Value);
                    }
                }
            }
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            
        }

        public override void OnLoginOut()
        {
            

            _dict.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
            
        }

        public override void Reset()
        {
            

            _dict.Clear();
        }


        /// <summary>
        /// Scans the children in order and returns the first with the current layer; returns null
        /// when activityInfo is null or no child matches.
        /// </summary>
        public ActivityDrawDefintion GetDefByLayer(ActivityInfo activityInfo)
        {
            if (activityInfo == null)
            {
                return null;
            }
            int layer = GetDrawInfo(activityInfo.id).layer;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityDrawDefintion def = activityInfo.definition.childList[i] as ActivityDrawDefintion;
                if (def.layer == layer)
                {
                    return def;
                }
            }
            return null;
        }


        /// <summary>
        /// Both dispatch helpers do nothing when no listener is attached.
        /// </summary>
        void DispatchSelectAward(uint id)
        {
            if (OnSelectAward != null)
            {
                OnSelectAward(id);
            }
        }

        void DispatchDrawBack(uint id,int index)
        {
            if (OnDrawBack != null)
            {
                OnDrawBack(id, index);
            }
        }
    }
}
