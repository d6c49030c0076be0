/*
 * Replaces ActivityGachaHandler's join-result handling and its reset and logout hooks.
 * JoinActivity gets or creates the per-activity ActivityGachaData in the handler's private _dic
 * and adds the draw count. When param2 is 1 it also adds to the limited-ticket count in
 * HotActivityGachaData. It then shows the dropped items, tracks notGetCount against the
 * definition's spGroup, refills lastHeroIdList from the server award list, and raises
 * OnJoinResult. Reset and OnLoginOut run the originals and then clear the limited-ticket counts.
 */
using System.Collections.Generic;
using wxb;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using System;
using Dalnoro.App.Util;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Qingame.Utils;
using Dalnoro.App.Gacha;
using Qingame.Sproto;
using Dalnoro.App.UI;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityGachaHandler))]
    public class HotActivityGachaHandler
    {
        static wxb.Hotfix __Hotfix_Reset;
        static wxb.Hotfix __Hotfix_OnLoginOut;

        [ReplaceFunction]
        static void JoinActivity(ActivityGachaHandler handler, SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            ActivityGachaData data = null;
            var _dic = ClassPrivateTool.GetPrivateField(handler, "_dic") as Dictionary<uint, ActivityGachaData>;
            if (!_dic.TryGetValue(info.id, out data))
            {
                data = new ActivityGachaData(info.id);
                _dic[info.id] = data;
            }

            // param carries the number of draws and must hold a value here.
            var number = param.Value;
            #region 统计限量票抽取次数
            // Errors while counting limited-ticket draws are swallowed so the result display still
            // proceeds.
            try
            {
                if (param2 != null && param2.Value == 1 && data.def!=null)
                {
                    HotActivityGachaData.SetLimitTimes(data.def.id, (uint)number);
                }
            }
            catch { }
            #endregion
            data.AddData(number);
            data.lastHeroIdList.Clear();
            // notGetCount changes only when spGroup is nonzero. Each drop in that group resets it
            // to 0 and any other drop adds 1; for example, starting at 4, drops miss, hit, miss
            // give 5, 0, 1.
            int notGetCount = data.notGetCount;
            List<ItemGetInfo> itemList = new List<ItemGetInfo>();
            foreach (var _v in joinResultList)
            {
                var drop = GachaDefined.GetInstance().GetGachaDropDefinition(_v);
                itemList.Add(new ItemGetInfo() { id = drop.itemId, count = drop.number,type = drop.type});
                if (data.def.passHotData.ContainsKey("spGroup") && data.def.passHotData["spGroup"].ToUInt32() != 0)
                {
                    var spGroup = data.def.passHotData["spGroup"].ToUInt32();
                    if (spGroup != 0)
                    {
                        var group = HotGachaDefined.GetGroup(GachaDefined.GetInstance(), spGroup);
                        if (group.Find(p => { return p.itemId == drop.itemId && p.type == drop.type; }) != null)
                        {
                            notGetCount = 0;
                        }
                        else
                        {
                            notGetCount++;
                        }
                    }
                }
            }
            // The item panel is shown from the drop definitions before the server award list is
            // read.
            UIManager.ShowModule("ItemGetPanel", "", itemList, (byte)1);
            if (sp.Data != null && sp.Data["AwardList"] != null)
            {
                foreach (var _v2 in sp.Data["AwardList"].AsTable())
                {
                    var ginfo = GachaResultItemInfo.CreateFromProto(_v2.Value);
                    data.lastHeroIdList.Add(ginfo);
                }
                // Writes the same dictionary object back into the private field.
                ClassPrivateTool.SetPrivateField(handler, "_dic", _dic);
            }
            // The counter is stored only after all drops have been counted.
            data.notGetCount = notGetCount;

            if (OnJoinResult != null)
            {
                OnJoinResult(info.id);
            }
        }

        /// <summary>
        /// Subscribers receive the activity id after that activity's data has been updated.
        /// </summary>
        public static System.Action<uint> OnJoinResult;

        [ReplaceFunction]
        static void Reset(ActivityGachaHandler handler)
        {
            __Hotfix_Reset.Invoke(handler);
            // Limited-ticket counts are cleared after the original reset, and again on logout
            // below.
            HotActivityGachaData.Reset();
        }

        [ReplaceFunction]
        static void OnLoginOut(ActivityGachaHandler handler)
        {
            __Hotfix_OnLoginOut.Invoke(handler);
            HotActivityGachaData.Reset();
        }
    }
}
