// Stand-in for the client's GachaResultItemInfo: one thing a draw gave (a hero, or an item with its count), read from one
// entry of a draw answer's IdsList with the keys src builds it with (Type, Id, Count, and a drawn hero's Uid).
using Dalnoro.App.Property;
using Qingame.Sproto;

namespace Dalnoro.App.Gacha
{
    public class GachaResultItemInfo
    {
        public HeroInfo heroInfo;
        public byte type;
        public uint itemId;
        public int number;

        public static GachaResultItemInfo CreateFromProto(SpObject data)
        {
            GachaResultItemInfo info = new GachaResultItemInfo();
            if (data != null)
            {
                if (data["Type"] != null)
                {
                    info.type = data["Type"].AsByte();
                }
                if (data["Id"] != null)
                {
                    info.itemId = data["Id"].AsUint();
                }
                if (data["Count"] != null)
                {
                    info.number = data["Count"].AsInt();
                }
                if (data["Uid"] != null)
                {
                    info.heroInfo = HeroManager.GetInfoByUid(data["Uid"].AsUint());
                }
            }
            return info;
        }
    }
}
