// Stand-in for the client's PropertyVerify: whether the equipment bag has room, against a limit the host or a test sets (0: none).

namespace Dalnoro.App.Property
{
    public class PropertyVerify
    {
        public static int bagLimit;

        public static bool VerifyBagFree()
        {
            return bagLimit <= 0 || EquipManager.list.Count < bagLimit;
        }
    }
}
