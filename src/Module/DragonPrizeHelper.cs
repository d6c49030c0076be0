/*
 * Holds shared constants and grid conversions for the dragon treasure map. These cover node type
 * codes, request codes, wall values and direction codes. Points map to linear positions row by row
 * on a 12 by 8 grid.
 */
using Maze;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    /// <summary>
    /// 龙王探宝帮助类
    /// </summary>
    public static class DragonPrizeHelper
    {
        public const string Texture_Pearl = "Pearl";

        /// <summary>
        /// Node type codes. IsEvent, IsProperty and IsLayer classify by these numeric ranges, so
        /// renumbering them changes which nodes count as events or items.
        /// </summary>
        public const int EventStart = 1;//起点
        public const int EventEnd = 2;//终点
        public const int EventGetSpecialAward = 3;//收集或解救元神兽
        public const int EventFragment = 4;//收集龙珠事件
        public const int EventBuff = 5; //获得双倍奖励buff
        public const int NormalAward = 6;//普通道具
        public const int SpecialAward = 7;//稀有道具
        public const int Treasure = 8;//宝藏
        public const int Layer = 9;//底层

        /// <summary>
        /// Request codes, passed as the third argument of ReqJoinActivity. The map item sends
        /// Req_Explore.
        /// </summary>
        public const int Req_Explore = 1; //点击探索
        public const int Req_EnterNextLayer = 2; //进入下一层
        public const int Req_GetLayerAward = 3; //领取底层奖励
        public const int Req_BuyTimes = 4; //购买掷骰子的次数

        //"0为开，1为闭，其他值表示该墙为特殊墙需要解锁"
        public const short OpenValue = 0;
        public const short ClosedValue = 1;

        //方向
        public const int Dir_Right = 1;
        public const int Dir_Down = 2;
        public const int Dir_Left = 3;
        public const int Dir_Up = 4;
        //连线需约束
        public const int Dir_Right_Line = 1;
        public const int Dir_Down_Line = 2;

        /// <summary>
        /// Grid of 12 columns and 8 rows. Every conversion below reads it, so changing it changes
        /// how positions are laid out.
        /// </summary>
        public static Point Size = new Point(12, 8);

        /// <summary>
        /// Row-major split of a position: 27 gives x = 27 % 12 = 3 and y = 27 / 12 = 2, so (3,2).
        /// Any position outside 0 to 95 gives (-1,-1).
        /// </summary>
        public static Point PosToPoint(int pos)
        {
            int maxLength = Size.X * Size.Y;
            int x = -1;
            int y = -1;
            if (pos >= 0 && pos < maxLength)
            {
                x = pos % Size.X;
                y = pos / Size.X;
            }
            return new Point(x, y);
        }

        /// <summary>
        /// Inverse of PosToPoint: (3,2) gives 12 * 2 + 3 = 27. Either coordinate out of range gives
        /// -1.
        /// </summary>
        public static int PointToPos(Point pos)
        {
            if (pos.Y < 0 || pos.Y >= Size.Y)
            {
                return -1;
            }

            if (pos.X < 0 || pos.X >= Size.X)
            {
                return -1;
            }
            return Size.X * pos.Y + pos.X;
        }

        public static bool Equal(Point a, Point b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static string Print(Point p)
        {
            return string.Format("({0},{1})", p.X, p.Y);
        }

        public static bool IsEvent(int type)
        {
            // Events are codes 1 to 5: start, end, special award, fragment and buff.
            return type >= EventStart && type <= EventBuff;
        }

        public static bool IsProperty(int type)
        {
            // Items are codes 6 and 7, the normal and special awards. Treasure (8) is not
            // included.
            return type >= NormalAward && type <= SpecialAward;
        }

        public static bool IsLayer(int type)
        {
            return type == Layer;
        }

        /// <summary>
        /// Compares a with b: a at (3,2) and b at (3,1) give Dir_Down, and a at (2,5) and b at
        /// (3,5) give Dir_Left. Equal points, diagonal neighbours or any gap larger than one give
        /// 0.
        /// </summary>
        public static int RelationDir(Point a, Point b, Point size)
        {
            if (a.X == b.X)
            {
                if (a.Y - b.Y == 1)
                {
                    return Dir_Down;
                }
                else if (a.Y - b.Y == -1)
                {
                    return Dir_Up;
                }
            }
            else if (a.Y == b.Y)
            {
                if (a.X - b.X == -1)
                {
                    return Dir_Left;
                }
                else if (a.X - b.X == 1)
                {
                    return Dir_Right;
                }
            }
            return 0;

        }
    }
}
