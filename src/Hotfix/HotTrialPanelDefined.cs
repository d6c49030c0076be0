/*
 * Loads the trial panel table and keeps it ordered by each entry's function sort value. The sort
 * is stored as text in passHotData. It comes from the matching function-open tips definition, and
 * entries with none count as 0. CheckOpen rebuilds, at most once every three seconds, the list of
 * KuanDai entries whose function is still locked. IsShow then allows open entries, plus only the
 * first three of that locked list.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using wxb;
using Qingame;
using Dalnoro.Defined;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(TrialPanelDefined))]
    internal class HotTrialPanelDefined
    {
        [ReplaceFunction]
        private static void Initialize(TrialPanelDefined source, byte[] bytes)
        {
            // The list is cleared first, so loading again replaces the entries instead of adding
            // to them.
            source.list.Clear();
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);


            for (int i = 0; i < info.nodeList.Count; i++)
            {
                int[] nodeIndex = info.nodeList[i];
                TrialPanelDefinition tp = TrialPanelDefinition.Create(info, nodeIndex);
                
                FuncOpenTipsDefinition tipsDef = FuncOpenTipsDefined.GetInstance().GetDefinition(tp.funcId);
                if (tipsDef != null)
                {
                    tp.SetSort(tipsDef.GetSort());
                }
                //插入排序法
                int index = 0;
                // Scans from the end for the last smaller or equal sort, so equal sorts keep their load
                // order; if none is smaller or equal, the entry goes to the front.
                for (int j = source.list.Count - 1; j >= 0; j--)
                {

                    // Example: sorts [1, 3, 3, 5] and a new sort of 3. The scan passes 5, stops at
                    // the 3 in slot 2, and inserts at slot 3, just before the 5.
                    if (source.list[j].GetSort() <= tp.GetSort())
                    {
                        index = j + 1;
                        break;
                    }

                }

                if (index >= source.list.Count)
                    source.list.Add(tp);
                else
                    source.list.Insert(index,tp);
            }
            // Releases the parsed stream once all definitions are built.
            info.Clear();
        }
    }

    public static class HotTrialPanelDefinedUtil
    {
        public static void SetSort(this TrialPanelDefinition def, int sort)
        {
            def.passHotData["FuncSort"] = sort.ToString();
        }

        public static int GetSort(this TrialPanelDefinition def)
        {
            string value;
            if (def.passHotData.TryGetValue("FuncSort", out value))
            {
                // The stored value is parsed back with the ToInt32 extension. An entry without
                // "FuncSort" reads as 0.
                return value.ToInt32();
            }

            return 0;
        }

        /// <summary>
        /// 检测开启
        /// </summary>
        public static void CheckOpen()
        {
            // Runs at most once every three seconds of server-local time. The first call always
            // runs, because _time starts at DateTime.MinValue.
            if ((TimeManager.GetServerLocalDateTime() - _time).TotalSeconds < 3)
                return;

            notList.Clear();
            
            for (int i = 0; i < TrialPanelDefined.GetInstance().list.Count; i++)
            {
                var def = TrialPanelDefined.GetInstance().list[i];
                // Only KuanDai entries whose function is not open are collected, except ids 31 and
                // 36. They stay in the sorted table order.
                if (def.type ==TrialType.KuanDai &&
                    LevelOpenVerify.IsOpen((FuncFixedId)def.funcId,false) == false &&
                    (uint)31 != def.id && (uint)36 != def.id)
                {
                    notList.Add(def);
                }
            }

            _time = TimeManager.GetServerLocalDateTime();
        }
        public static bool IsShow(TrialPanelDefinition def)
        {
            
            // An open function always shows. A locked one shows only if it is among the first
            // three entries CheckOpen collected, so IsShow depends on CheckOpen having run before
            // it.
            if (LevelOpenVerify.IsOpen((FuncFixedId)def.funcId, false) )
            {
                return true;
            }
               
            var index = notList.IndexOf(def);
            return (index >= 0 && index < 3);
        }

        private static DateTime _time = DateTime.MinValue;

        private static List<TrialPanelDefinition> notList = new List<TrialPanelDefinition>();
    }
}
