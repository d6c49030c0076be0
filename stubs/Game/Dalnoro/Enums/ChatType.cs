// Stand-in for the client's ChatType: a chat channel id, compared and switched on as a number, with the channel names table.
using System.Collections.Generic;
using System.Reflection;

namespace Dalnoro.Enums
{
    public struct ChatType
    {
        public const uint None = 0;
        public const uint World = 1;
        public const uint WORLD = World;
        public const uint Guild = 2;
        public const uint GUILD = Guild;
        public const uint Private = 3;
        public const uint PRIVATE = Private;
        public const uint System = 4;
        public const uint Team = 5;
        public const uint TeamChat = 6;
        public const uint CHAT_TEAM = TeamChat;
        public const uint TeamInvite = 7;
        public const uint FriendTeam = 8;
        public const uint KingWorld = 9;
        public const uint KingSpecial = 10;
        public const uint Kingdom = 11;
        public const uint Marquee = 12;
        public const uint CROSS_WORLD = 13;
        public const uint RECRUIT = 14;
        public const uint Recruit = RECRUIT;
        public const uint GUILDWAR = 15;
        public const uint Horn = 16;
        public const uint OTHERWORLD = 17;
        public const uint Invite = 18;
        public const uint Test = 19;
        public const uint Share = 20;
        public const uint Campaign = 21;
        public const uint GuildBurningWar = 22;
        public const uint Horned = 23;
        public const uint ReceiveHorned = 24;
        public const uint ShareInvitationPeopleCode = 25;

        private static Dictionary<ChatType, string> _dict = new Dictionary<ChatType, string>();

        private readonly uint _value;

        private ChatType(uint value)
        {
            _value = value;
        }

        public static implicit operator uint(ChatType type)
        {
            return type._value;
        }

        public static implicit operator ChatType(uint value)
        {
            return new ChatType(value);
        }

        public static string GetTypeName(uint type)
        {
            foreach (FieldInfo field in typeof(ChatType).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.IsLiteral && (uint)field.GetValue(null) == type)
                {
                    return field.Name;
                }
            }
            return type.ToString();
        }

        public static string GetName(ChatType type)
        {
            return _dict.TryGetValue(type, out string name) ? name : GetTypeName(type);
        }

        public override string ToString()
        {
            return GetTypeName(_value);
        }
    }
}
