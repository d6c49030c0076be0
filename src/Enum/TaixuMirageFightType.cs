namespace Dalnoro.Enum
{	
    /// <summary>
    /// 可交战
    /// </summary>
	public class TaixuMirageFightType
    {   
        //宝箱
        public const byte Box = 1;

        //怪物
        public const byte Monster = 2;

        //炮击
        public const byte Shop = 3;

        //事件
        public const byte Event = 4;	
	}
}
