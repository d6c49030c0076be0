/*
 * Five byte codes, numbered one to five, each glossed by its trailing comment.
 */
namespace Dalnoro.Enums
{
    public class GuildRedPackeType
    {
        public static byte ItemGet = 1; // 道具获得
        public static byte HeroRankUp = 2; //英雄升星
        public static byte Vip = 3; //vip提升
        public static byte Rank = 4; //排位升段
        public static byte Buy = 5; //购买礼包
    }
}
