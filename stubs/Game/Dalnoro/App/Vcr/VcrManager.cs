// Stand-in for the client's fight-replay manager: which replay, or list of replays, is playing. A replay is asked for by
// its id (c3210, as src's HotfixVcrManager asks: the server answers its file's path), read from vcrUpLoadHost + path,
// decoded (SetData) into fightLogHandler and played in its scene (TpVcrScene: SceneManager.GotoVcrFight).
// A replay's file is JSON: {"sceneId": its scene's id, "records": its log's records}; both keys are the stand-in's own.
// vcrUpLoadHost is the project config's setting vcrUpLoadHost (the stand-in's own name; src names none).
// Left empty: ResetFightVcrInfo (a round's playing state before a replay: the stand-in's rounds keep none).
using System;
using System.Collections;
using System.Text;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Scene;
using Dalnoro.Defined;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine.Networking;

namespace Dalnoro.App.Vcr
{
    public static class VcrManager
    {
        public static FightLogHandler fightLogHandler = new FightLogHandler();

        public static string vcrUpLoadHost
        {
            get { return ProjectDefined.GetInstance().vcrUpLoadHost; }
        }

        // src sets it to a replay's id (uint) or to 0 (int) for a list: a long takes both.
        private static long _vcrId;
        private static uint[] _vcrIdList;
        private static int _index;
        private static int _fightWayType;
        private static SceneFightInfo _replayInfo;
        private static uint _sceneId;

        public static void PlayVcr(uint vcrId, int fightWayType = 0)
        {
            _vcrId = vcrId;
            _fightWayType = fightWayType;
            SocketConnection.SendAsyncDiscRetry("c3210", new SpTable("VideoId", vcrId), result =>
            {
                UnityWebRequest uwr = UnityWebRequest.Get(vcrUpLoadHost + result.Data["path"].AsString());
                uwr.SendWebRequest();
                if (!uwr.isNetworkError)
                {
                    fightLogHandler.Clear();
                    TpVcrScene(SetData(uwr.downloadHandler.data));
                }
            });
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

        // Decodes a downloaded replay's records into fightLogHandler's logList and answers the scene it was fought in.
        public static uint SetData(byte[] data)
        {
            Hashtable replay = (Hashtable)JsonUtil.jsonDecode(Encoding.UTF8.GetString(data));
            fightLogHandler.DecodeTable((ArrayList)replay["records"]);
            return Convert.ToUInt32(replay["sceneId"]);
        }

        public static void ReplayVcr(SceneFightInfo info)
        {
            _replayInfo = info;
        }

        // The replay's fight scene, where fightLogHandler's last log is played.
        public static void TpVcrScene(uint sceneId)
        {
            _sceneId = sceneId;
            SceneManager.GotoVcrFight(new SceneFightInfo { fightWayType = _fightWayType });
        }

        private static void ResetFightVcrInfo(BaseFightInfo info)
        {
        }
    }
}
