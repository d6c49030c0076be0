// Stand-in for the client's GachaResultItemInfo: one thing a draw gave (a hero, or an item with its count).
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
                if (data.ContainsKey("type"))
                {
                    info.type = data["type"].AsByte();
                }
                if (data.ContainsKey("itemId"))
                {
                    info.itemId = data["itemId"].AsUint();
                }
                if (data.ContainsKey("number"))
                {
                    info.number = data["number"].AsInt();
                }
            }
            return info;
        }
    }
}
