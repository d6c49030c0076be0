// Stand-in for the client's CenterType: an activity centre id, compared and switched on as a byte.

namespace Dalnoro.Enums
{
    public struct CenterType
    {
        public const byte VirtualDreamlandPersonal = 1;
        public const byte VirtualDreamlandTeam = 2;
        public const byte VirtualDreamlandAll = 3;
        public const byte HeroPathPersionOne = 4;
        public const byte HeroPathPersionTwo = 5;
        public const byte HeroPathPersionThree = 6;
        public const byte HeroPathTeamOne = 7;
        public const byte HeroPathTeamTwo = 8;
        public const byte HeroPathTeamThree = 9;
        public const byte Festival = 10;
        public const byte Home = 11;
        public const byte capture = 12;
        public const byte ActivityType1 = 13;
        public const byte ActivityType2 = 14;
        public const byte ActivityType3 = 15;
        public const byte Guild = 16;
        public const byte RightRed = 17;

        private readonly byte _value;

        private CenterType(byte value)
        {
            _value = value;
        }

        public static implicit operator byte(CenterType type)
        {
            return type._value;
        }

        public static implicit operator CenterType(byte value)
        {
            return new CenterType(value);
        }

        // The guild centre holds the three virtual-dreamland tabs; the grouped types list their group.
        public static byte[] GetList(CenterType type)
        {
            switch (type._value)
            {
                case Guild:
                case VirtualDreamlandPersonal:
                case VirtualDreamlandTeam:
                case VirtualDreamlandAll:
                    return new byte[] { VirtualDreamlandPersonal, VirtualDreamlandTeam, VirtualDreamlandAll };
                case HeroPathPersionOne:
                case HeroPathPersionTwo:
                case HeroPathPersionThree:
                    return new byte[] { HeroPathPersionOne, HeroPathPersionTwo, HeroPathPersionThree };
                case HeroPathTeamOne:
                case HeroPathTeamTwo:
                case HeroPathTeamThree:
                    return new byte[] { HeroPathTeamOne, HeroPathTeamTwo, HeroPathTeamThree };
                default:
                    return new byte[] { type._value };
            }
        }

        public static int GetNotifyType(CenterType type)
        {
            switch (type._value)
            {
                case VirtualDreamlandPersonal: return 39;
                case VirtualDreamlandTeam: return 81;
                case VirtualDreamlandAll: return 98;
                case HeroPathPersionOne: return 183;
                case HeroPathPersionTwo: return 184;
                case HeroPathPersionThree: return 185;
                case HeroPathTeamOne: return 189;
                case HeroPathTeamTwo: return 190;
                case HeroPathTeamThree: return 191;
                default: return 0;
            }
        }
    }
}
