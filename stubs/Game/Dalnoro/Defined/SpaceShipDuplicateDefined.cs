// Stand-in for the client's space-ship duplicate definitions: tables are read by the hot-fix's patches of these readers; the stand-in reads nothing.
// Its config file names (Table "spaceShipDuplicate", MapTable "spaceShipDuplicateMap", MonsterTable "spaceShipDuplicateMonster") appear nowhere
// in src: the stand-in's own. The client reads them at its start (GlobalLogic.ReadTables).
// Left empty: InitializeMonster, InitializeMap, Initialize (src's patches replace them and do not call them).
namespace Dalnoro.Defined
{
    public class SpaceShipDuplicateDefined
    {
        public const string Table = "spaceShipDuplicate";
        public const string MapTable = "spaceShipDuplicateMap";
        public const string MonsterTable = "spaceShipDuplicateMonster";

        private static SpaceShipDuplicateDefined _instance;

        public static SpaceShipDuplicateDefined GetInstance()
        {
            return _instance ?? (_instance = new SpaceShipDuplicateDefined());
        }

        // The client's loading of this class's tables: each given table goes to its reader.
        public void Load()
        {
            DefinedManager.Read(Table, Initialize);
            DefinedManager.Read(MapTable, InitializeMap);
            DefinedManager.Read(MonsterTable, InitializeMonster);
        }

        private void Initialize(byte[] bytes)
        {
        }

        private void InitializeMap(byte[] bytes)
        {
        }

        private void InitializeMonster(byte[] bytes)
        {
        }
    }
}
