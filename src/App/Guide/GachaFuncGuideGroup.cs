using UnityEngine;
using Dalnoro.App.Gacha;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Utils;

namespace Dalnoro.App.Guide
{
    //抽卡新手指引
    public class GachaFuncGuideGroup : CommonFuncGuide
    {
        public GachaFuncGuideGroup(uint id) : base(id)
        {
        }

        public override bool IsCheckCanStart()
        {
            GachaInfo gachaInfo = GachaManager.GetGachaInfo(2);
            // Only while gacha 2 has been drawn fewer than 2 times; missing gacha info blocks it.
            if (gachaInfo == null || gachaInfo.Times >= 2)
                return false;

            return base.IsCheckCanStart();
        }
    }
}
