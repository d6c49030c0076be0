// Stand-in for the client's GearKitsDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class GearKitsDefinition
    {
        public const byte Direction = 1;
        public string icon;
        // The sub icons, in order, as loaded.
        public byte[] iconSub = new byte[0];
        public byte IconSub(int index)
        {
            return index >= 0 && index < iconSub.Length ? iconSub[index] : (byte)0;
        }
        public const byte Jump = 2;
        public string name;
        public byte type;
        public string kitsDes;
    }
}
