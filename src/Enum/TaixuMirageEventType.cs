namespace Dalnoro.Enum
{	
    /// <summary>
    /// 特殊事件
    /// </summary>
	public class TaixuMirageEventType
    {
        //增加积分
        public const byte AddPoint = 1;

        //立即选择交战
        public const byte Select = 2;

        //直接增加宝箱个数
        public const byte AddBox = 3;

        //直接获胜
        public const byte DirectWin = 4;
        
	    //增加货郎
        public const byte GoodShop = 5;

        // A fight step's point type: TaixuMirageFightPanel shows the monster card for type 2.
        public const byte FIGHTINFO = 2;
    }
}
