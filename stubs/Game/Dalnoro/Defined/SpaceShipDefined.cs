// Stand-in for the client's space-ship definitions: tables are read by the hot-fix's patches of these readers; the stand-in reads nothing.
// Its config file names (Table "spaceShip", BagTable "spaceShipBag", BattleCabinTable "spaceShipBattleCabin", ExchangeTable "spaceShipExchange",
// SourceCabinTable "spaceShipSourceCabin", AdventureTable "spaceShipAdventure") appear nowhere in src: the stand-in's own.
// The client reads them at its start (GlobalLogic.ReadTables).
// Left empty: InitializeSpaceShip, InitializeBag, InitializeBattleCabin, InitializeExchange, InitializeSourceCabin, InitializeAdventure (src's patches replace them and do not call them).
namespace Dalnoro.Defined
{
    public class SpaceShipDefined
    {
        public const string Table = "spaceShip";
        public const string BagTable = "spaceShipBag";
        public const string BattleCabinTable = "spaceShipBattleCabin";
        public const string ExchangeTable = "spaceShipExchange";
        public const string SourceCabinTable = "spaceShipSourceCabin";
        public const string AdventureTable = "spaceShipAdventure";

        private static SpaceShipDefined _instance;

        public static SpaceShipDefined GetInstance()
        {
            return _instance ?? (_instance = new SpaceShipDefined());
        }

        // The client's loading of this class's tables: each given table goes to its reader.
        public void Load()
        {
            DefinedManager.Read(Table, InitializeSpaceShip);
            DefinedManager.Read(BagTable, InitializeBag);
            DefinedManager.Read(BattleCabinTable, InitializeBattleCabin);
            DefinedManager.Read(ExchangeTable, InitializeExchange);
            DefinedManager.Read(SourceCabinTable, InitializeSourceCabin);
            DefinedManager.Read(AdventureTable, InitializeAdventure);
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
