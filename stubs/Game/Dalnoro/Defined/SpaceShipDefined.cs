// Stand-in for the client's space-ship definitions: tables are read by the hot-fix's patches of these readers; the stand-in reads nothing.
// Left empty: InitializeSpaceShip, InitializeBag, InitializeBattleCabin, InitializeExchange, InitializeSourceCabin, InitializeAdventure (src's patches replace them and do not call them).
namespace Dalnoro.Defined
{
    public class SpaceShipDefined
    {
        private static SpaceShipDefined _instance;

        public static SpaceShipDefined GetInstance()
        {
            return _instance ?? (_instance = new SpaceShipDefined());
        }

        private void InitializeSpaceShip(byte[] bytes)
        {
        }

        private void InitializeBag(byte[] bytes)
        {
        }

        private void InitializeBattleCabin(byte[] bytes)
        {
        }

        private void InitializeExchange(byte[] bytes)
        {
        }

        private void InitializeSourceCabin(byte[] bytes)
        {
        }

        private void InitializeAdventure(byte[] bytes)
        {
        }
    }
}
