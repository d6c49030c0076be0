/*
 * Holds one login-blessing sub-activity definition. GetLimit always writes 1 into both slots of
 * the inherited limit array, and IsHaveAward answers true for every type and id.
 */
using Qingame.Utils;
namespace Dalnoro.Defined
{
    public class ActivityLoginBlessDefintion : BaseChildActivityDefinition
    {
        //是否可重复领取 0否 1是
        public uint type;
        //每种类型单独排名从1开始 一般每天抽一个老虎 对应100 多少分
        public uint rank;
        //获得道具
        public ActivityItemList rewards;
        //精彩文本库Id
        public uint textGroup;
        //资源图片
        public uint img;
        //活动名字
        public string name;

        public override int[] GetLimit()
        {
            _limitParams[0] = 1;
            _limitParams[1] = 1;
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return true;
        }
    }
}
