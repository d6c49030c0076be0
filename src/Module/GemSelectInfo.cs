/*
 * Holds the input for the gem picker. GemSelectData carries the gem entries, the camps offered as
 * tabs, the ids chosen so far, the selection limit and the confirm callback. Each GemSelectInfo
 * pairs an item definition with its owned count and lock flag.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module {
    public class GemSelectData {
        public uint selectNum;
        public List<GemSelectInfo> list;//元素列表
        public List<byte> camps;
        public List<uint> selectList;//选中列表
        public Action<object> OnConfirm;
        public bool isShowGemLock;

        public GemSelectData(List<byte> camps, List<GemSelectInfo> list, List<uint> selectList,uint selectNum, Action<object> onConfirm) {
            this.camps = camps;
            this.list = list;
            this.selectList = selectList;
            // A null selection list is replaced so the picker can add ids without null checks.
            if (this.selectList == null) {
                this.selectList = new List<uint>();
            }
            this.selectNum = selectNum;
            OnConfirm = onConfirm;
        }
    }

    public class GemSelectInfo {
        public ItemDefinition def;
        public byte camp {
            // Looks up and caches the gemstone definition on first read; returns 0 when none is
            // found.
            get {
                if (gemDef == null && def != null) {
                    gemDef = GemstoneDefined.GetInstance().GetGemstoneDefinition(def.id);
                }
                if (gemDef != null) {
                    return gemDef.exCamp;
                }
                return 0;
            }
        }

        public GemstoneDefinition gemDef;

        //元素总和
        public long count;

        public bool isLock;
    }
}
