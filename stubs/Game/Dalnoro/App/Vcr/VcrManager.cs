// Stand-in for the client's fight-replay manager: which replay, or list of replays, is playing; nothing is shown.
// Left empty: ResetFightVcrInfo (decoding a replay's rounds: the stand-in does not decode replays).
using Dalnoro.App.Fight;
using Dalnoro.App.Scene;

namespace Dalnoro.App.Vcr
{
    public static class VcrManager
    {
        public static FightLogHandler fightLogHandler = new FightLogHandler();
        public static string vcrUpLoadHost = "";

        private static uint _vcrId;
        private static uint[] _vcrIdList;
        private static int _index;
        private static int _fightWayType;
        private static byte[] _data;
        private static SceneFightInfo _replayInfo;
        private static uint _sceneId;

        public static void PlayVcr(uint vcrId, int fightWayType = 0)
        {
            _vcrId = vcrId;
            _fightWayType = fightWayType;
        }

        public static void PlayVcrList(uint[] vcrIds, int fightWayType)
        {
            _vcrIdList = vcrIds;
            _index = 0;
            PlayVcr(vcrIds != null && vcrIds.Length > 0 ? vcrIds[0] : 0, fightWayType);
        }

        public static bool IsNext()
        {
            return _vcrIdList != null && _index + 1 < _vcrIdList.Length;
        }

        public static void PlayNext()
        {
            if (IsNext())
            {
                _index++;
                PlayVcr(_vcrIdList[_index], _fightWayType);
            }
        }

        // Keeps the downloaded replay and answers the scene it was fought in; the stand-in does not
        // decode replays, so that is 0, "no scene".
        public static uint SetData(byte[] data)
        {
            _data = data;
            return 0;
        }

        public static void ReplayVcr(SceneFightInfo info)
        {
            _replayInfo = info;
        }

        public static void TpVcrScene(uint sceneId)
        {
            _sceneId = sceneId;
        }

        private static void ResetFightVcrInfo(BaseFightInfo info)
        {
        }
    }
}
