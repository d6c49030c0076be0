// Stand-in for the client's space-ship duplicate definitions: tables are read by the hot-fix's patches of these readers; the stand-in reads nothing.
// Left empty: InitializeMonster, InitializeMap, Initialize (src's patches replace them and do not call them).
namespace Dalnoro.Defined
{
    public class SpaceShipDuplicateDefined
    {
        private static SpaceShipDuplicateDefined _instance;

        public static SpaceShipDuplicateDefined GetInstance()
        {
            return _instance ?? (_instance = new SpaceShipDuplicateDefined());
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
