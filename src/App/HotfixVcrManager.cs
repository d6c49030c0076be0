/*
 * Downloads fight recordings one at a time, caches them, and starts playback by writing
 * VcrManager's non-public static fields. A lookup miss with needReq puts the id in reqVcrQueue.
 * CheckDownLoadNext takes the head only while isDownLoading is false, asks the server for a path
 * over socket command c3210, and a coroutine then fetches the bytes for VcrManager.SetData to
 * parse. Each completion or failure path clears isDownLoading and calls CheckDownLoadNext, so the
 * queue keeps draining. Results land in two capped lists and are announced through
 * OnRecordDownLoadComplete or OnLoadRecordErro, using the id held in _vcrId.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Qingame.Utils;
using Qingame.Sproto;
using Dalnoro.App.Net;
using Dalnoro.App.Vcr;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.App.Fight;

namespace Dalnoro.App
{
    class HotfixVcrManager
    {
        /// <summary>
        /// Cap for fightLogInfos. Adding an eleventh recording first drops the oldest at index 0.
        /// </summary>
        static int MaxLogInfo = 10;

        /// <summary>
        /// Cap for onlyHerofightInfoDicTemp, evicted oldest-first in the same way.
        /// </summary>
        static int MaxOnlyHeroUnitInfo = 30;

        /// <summary>
        /// Full logs of downloaded recordings, oldest first, searched linearly by vcrId.
        /// </summary>
        static List<FightLogInfoTemp> fightLogInfos = new List<FightLogInfoTemp>();

        /// <summary>
        /// Reduced copies holding only units, pets and the win flag, stored for the same ids as
        /// fightLogInfos.
        /// </summary>
        static List<FightLogInfoTemp> onlyHerofightInfoDicTemp = new List<FightLogInfoTemp>();

        /// <summary>
        /// First-in, first-out list of ids waiting to download. Ids are checked for duplicates
        /// before they are added.
        /// </summary>
        static List<uint> reqVcrQueue = new List<uint>();

        /// <summary>
        /// True from DownloadVcr until that download succeeds or fails, so only one download runs
        /// at a time.
        /// </summary>
        static bool isDownLoading = false;

        /// <summary>
        /// key:户口id  value:  战力
        /// </summary>
        static Dictionary<FightLogInfo, Dictionary<uint, int>> fightPowerDic = new Dictionary<FightLogInfo, Dictionary<uint, int>>();

        /// <summary>
        /// Receives the id of a recording once both caches hold it.
        /// </summary>
        public static Action<uint> OnRecordDownLoadComplete;

        /// <summary>
        /// Receives the id of a recording whose URL request, download or parse failed.
        /// </summary>
        public static Action<uint> OnLoadRecordErro;

        static int _fightWayType;

        /// <summary>
        /// Id of the current or most recent download. The callbacks report it, and the Try methods
        /// read it to avoid re-queuing an active download.
        /// </summary>
        static uint _vcrId;

        /// <summary>
        /// Handle kept so Reset can stop a running download coroutine.
        /// </summary>
        static Coroutine _coroutine;

        /// <summary>
        /// Id 0 returns false at once. A miss queues the id only if needReq is set, the id is not
        /// already queued, and it is not the download in progress; for example, asking for 7 while
        /// 7 downloads adds nothing. CheckDownLoadNext runs on every miss, even without needReq.
        /// </summary>
        public static bool TryToGetFightLogInfo(uint vcrId, out FightLogInfoTemp fightLogInfo, bool needReq = false)
        {
            Debug.Log("查找录像方法+" + vcrId);

            fightLogInfo = null;
            if (vcrId == 0)
            {
                return false;
            }

            foreach (FightLogInfoTemp temp in fightLogInfos)
            {
                if (temp.vcrId == vcrId)
                {
                    fightLogInfo = temp;
                    return true;
                }
            }

            // 未查到, 且需要请求, 排队请求
            if ((reqVcrQueue.Contains(vcrId) == false && (isDownLoading == false || _vcrId != vcrId)) && needReq)
            {
                reqVcrQueue.Add(vcrId);
            }

            CheckDownLoadNext();

            return false;
        }


        /// <summary>
        /// 获取不带指定英雄之外的录像
        /// </summary>
        /// <param name="vcrId"></param>
        /// <param name="fightLogInfo"></param>
        /// <param name="needReq"></param>
        /// <returns></returns>
        public static bool TryToGetOnlyHeroFightLogInfo(uint vcrId, out FightLogInfoTemp fightLogInfo, bool needReq = false)
        {
            // Uses the same queue as TryToGetFightLogInfo, because one download fills both caches.
            fightLogInfo = null;

            if (vcrId == 0) return false;

            foreach (var temp in onlyHerofightInfoDicTemp)
            {
                if (temp.vcrId == vcrId)
                {
                    fightLogInfo = temp;
                    return true;
                }
            }

            // 未查到, 且需要请求, 排队请求
            if ((reqVcrQueue.Contains(vcrId) == false && (isDownLoading == false || _vcrId != vcrId)) && needReq)
            {
                reqVcrQueue.Add(vcrId);
            }

            CheckDownLoadNext();

            return false;
        }

        /// <summary>
        /// Loads the cached log into fightLogHandler and runs VcrManager's private
        /// ResetFightVcrInfo on each round, discarding any exception. It then sets up single
        /// playback with _vcrId set, _index 0 and no _vcrIdList, and finally switches scene.
        /// </summary>
        public static void PlayVcr(uint vcrId, int fightWayType, FightLogInfoTemp temp)
        {
            VcrManager.fightLogHandler.Clear();
            VcrManager.fightLogHandler.logList.Add(temp.fightLogInfos);
            try
            {
                for (int i = 0; i < temp.fightLogInfos.fightRoundList.Count; i++)
                {
                    ClassPrivateTool.CallStaticMethod(typeof(VcrManager), "ResetFightVcrInfo", temp.fightLogInfos.fightRoundList[i]);
                }
            }
            catch { }

            // Field names are passed as strings, so they must match VcrManager's private members
            // exactly.
            ClassPrivateTool.SetStaticNoPublicField(typeof(VcrManager), "_fightWayType", fightWayType);
            ClassPrivateTool.SetStaticNoPublicField(typeof(VcrManager), "_vcrId", vcrId);
            ClassPrivateTool.SetStaticNoPublicField(typeof(VcrManager), "_index", 0);
            ClassPrivateTool.SetStaticNoPublicField(typeof(VcrManager), "_vcrIdList", null);


            if (temp != null)
            {
                VcrManager.TpVcrScene(temp.SceneId);

                HotFightBaseDecode.fightWayType = fightWayType;
            }

        }

        /// <summary>
        /// Same preparation as PlayVcr, but for a list: _vcrId becomes 0 and _vcrIdList holds
        /// vcrIds, with playback starting at index 0.
        /// </summary>
        public static void PlayVcrList(uint[] vcrIds, int fightWayType, FightLogInfoTemp temp)
        {
            VcrManager.fightLogHandler.Clear();
            VcrManager.fightLogHandler.logList.Add(temp.fightLogInfos);
            try
            {
                for (int i = 0; i < temp.fightLogInfos.fightRoundList.Count; i++)
                {
                    ClassPrivateTool.CallStaticMethod(typeof(VcrManager), "ResetFightVcrInfo", temp.fightLogInfos.fightRoundList[i]);
                }
            }
            catch { }

            ClassPrivateTool.SetStaticNoPublicField(typeof(VcrManager), "_fightWayType", fightWayType);
            ClassPrivateTool.SetStaticNoPublicField(typeof(VcrManager), "_vcrId", 0);
            ClassPrivateTool.SetStaticNoPublicField(typeof(VcrManager), "_index", 0);
            ClassPrivateTool.SetStaticNoPublicField(typeof(VcrManager), "_vcrIdList", vcrIds);

            if (temp != null)
            {
                VcrManager.TpVcrScene(temp.SceneId);
                HotFightBaseDecode.fightWayType = fightWayType;
            }
        }

        /// <summary>
        /// Does nothing while a download is active. Otherwise it removes the head of the queue and
        /// starts downloading it.
        /// </summary>
        private static void CheckDownLoadNext()
        {
            if (!isDownLoading)
            {
                if (reqVcrQueue.Count > 0)
                {
                    uint vcrId = reqVcrQueue[0];
                    reqVcrQueue.RemoveAt(0);
                    DownloadVcr(vcrId);
                }
            }
        }

        /// <summary>
        /// _vcrId is set before the request so every later callback reports this id.
        /// </summary>
        private static void DownloadVcr(uint vcrId)
        {

            _vcrId = vcrId;

            isDownLoading = true;


            Debug.Log("开始获取录像url" + vcrId);


            GetVcrDownLoadURL(vcrId);
        }

        /// <summary>
        /// Empties both caches, the queue and the power table, drops the c3210 listeners, stops any
        /// coroutine and clears the busy flag. _vcrId keeps its last value.
        /// </summary>
        public static void Reset()
        {
            fightPowerDic.Clear();
            fightLogInfos.Clear();
            onlyHerofightInfoDicTemp.Clear();
            reqVcrQueue.Clear();


            SocketConnection.RemoveErrorListener("c3210", OnGetError);
            SocketConnection.RemoveCommandListener("c3210", OnGetVcrDownLoadURL);
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
            }
            isDownLoading = false;

        }

        /// <summary>
        /// 向服务器请求 然后将url保存
        /// </summary>
        /// <param name="vcrId"></param>
        private static void GetVcrDownLoadURL(uint vcrId)
        {
            // Listeners are added for each request and removed in OnGetVcrDownLoadURL. Id 0 takes
            // the error path, though the Try methods never queue 0.
            if (vcrId > 0)
            {
                SocketConnection.AddErrorListener("c3210", OnGetError);
                SocketConnection.AddCommandListener("c3210", OnGetVcrDownLoadURL);
                SocketConnection.SendAsyncDiscRetry("c3210",
                    new SpTable("VideoId", vcrId),
                    null);
            }
            else
            {
                DispatchOnLoadRecordErro(_vcrId);
                isDownLoading = false;
                CheckDownLoadNext();
            }
        }

        /// <summary>
        /// Reports the failure for _vcrId and moves on to the next queued id.
        /// </summary>
        private static void OnGetError(SpRpcResult obj)
        {
            DispatchOnLoadRecordErro(_vcrId);
            isDownLoading = false;
            CheckDownLoadNext();
        }

        /// <summary>
        /// 获取url后开始下载
        /// </summary>
        /// <param name="result"></param>
        private static void OnGetVcrDownLoadURL(SpRpcResult result)
        {
            // Both listeners are removed before the reply is read, so they handle only one
            // response per request.
            SocketConnection.RemoveErrorListener("c3210", OnGetError);
            SocketConnection.RemoveCommandListener("c3210", OnGetVcrDownLoadURL);
            if (result.Data["path"] != null)
            {
                //拼接Url
                string urlPath = result.Data["path"].AsString();

                UIManager.loadingHandler.ShowLoader();

                Debugger.Log("URL-2---" + VcrManager.vcrUpLoadHost + urlPath);
                // The full URL is VcrManager.vcrUpLoadHost followed by the returned path. The
                // loader shown here is hidden again inside the coroutine.
                _coroutine = Tick.StartCoroutineInvoke(DownloadCoroutine(VcrManager.vcrUpLoadHost + urlPath));
            }
            else
            {
                DispatchOnLoadRecordErro(_vcrId);
                isDownLoading = false;
                CheckDownLoadNext();
            }

        }

        /// <summary>
        /// 测试用
        /// </summary>
        /// <param name="urlPath"></param>
        private static void OnGetVcrDownLoadURLaa(string urlPath)
        {
            // Starts a download straight from a full URL, skipping the c3210 request. The catch
            // covers only a failure to start the coroutine.
            VcrManager.fightLogHandler.Clear();
            UIManager.loadingHandler.ShowLoader();
            Debugger.Log("URL----" + urlPath);
            try
            {

                Tick.StartCoroutineInvoke(DownloadCoroutine(urlPath));
            }
            catch (Exception e)
            {
                DispatchOnLoadRecordErro(_vcrId);
                isDownLoading = false;
                CheckDownLoadNext();
            }
        }
        /// <summary>
        /// 解析录像下载
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private static IEnumerator DownloadCoroutine(string url)
        {
            Debug.Log("开始录像下载协程");

            UnityWebRequest uwr = UnityWebRequest.Get(url);
            // A 5-second timeout; a timeout, network error or HTTP error takes the failure path
            // below.
            uwr.timeout = 5;

            yield return uwr.SendWebRequest();
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                UIManager.loadingHandler.HideLoader();
                DispatchOnLoadRecordErro(_vcrId);
                isDownLoading = false;
                CheckDownLoadNext();
            }
            else
            {
                // logList is emptied before parsing, so DownLoadComplete's logList[0] comes only
                // from this recording's data.
                VcrManager.fightLogHandler.logList.Clear();
                Debug.Log("Vcr 下载完成");

                uint sceneId = 0;
                try
                {
                    // If parsing throws, the download is reported as failed and DownLoadComplete
                    // does not run.
                    sceneId = VcrManager.SetData(uwr.downloadHandler.data);
                }
                catch (Exception e)
                {
                    Debug.LogError("Vcr Analysis Error " + _vcrId);
                    UIManager.loadingHandler.HideLoader();
                    DispatchOnLoadRecordErro(_vcrId);
                    isDownLoading = false;
                    CheckDownLoadNext();
                    yield break;
                }

                // Runs only after a successful parse, and before the loader is hidden and the
                // queue advances.
                DownLoadComplete(sceneId);
                UIManager.loadingHandler.HideLoader();

                isDownLoading = false;
                CheckDownLoadNext();
            }
        }



        /// <summary>
        /// Appends to both caches, evicting index 0 when a cache is full. For example, with 10
        /// entries in fightLogInfos the oldest is dropped and the new one becomes the 10th.
        /// </summary>
        private static void DownLoadComplete(uint sceneId)
        {
            Debug.Log("Vcr 下载完成 " + _vcrId + "sceneid:" + sceneId);

            if (fightLogInfos.Count >= MaxLogInfo)
            {
                fightLogInfos.RemoveAt(0);
            }
            FightLogInfoTemp temp = new FightLogInfoTemp();
            temp.fightLogInfos = VcrManager.fightLogHandler.logList[0];
            temp.vcrId = _vcrId;
            temp.SceneId = sceneId;
            fightLogInfos.Add(temp);

            //储存竞技场录像 方便释放不带指定英雄的录像  
            if (onlyHerofightInfoDicTemp.Count >= MaxOnlyHeroUnitInfo)
            {
                onlyHerofightInfoDicTemp.RemoveAt(0);
            }

            FightLogInfoTemp onlyHeroFightLogTemp = new FightLogInfoTemp();
            onlyHeroFightLogTemp.vcrId = _vcrId;
            onlyHeroFightLogTemp.SceneId = sceneId;

            // 重新new一个FightLogInfo防止修改原始数据
            FightLogInfo newFightLogInfo = new FightLogInfo();
            newFightLogInfo.fightUnitList = VcrManager.fightLogHandler.logList[0].fightUnitList;
            newFightLogInfo.fightPetList = VcrManager.fightLogHandler.logList[0].fightPetList;
            newFightLogInfo.isWin = VcrManager.fightLogHandler.logList[0].isWin;

            onlyHeroFightLogTemp.fightLogInfos = newFightLogInfo;
            onlyHerofightInfoDicTemp.Add(onlyHeroFightLogTemp);

            // The event fires before logList is cleared, so handlers can still read logList[0].
            DispatchRecordDownLoadComplete(_vcrId);

            VcrManager.fightLogHandler.logList.Clear();

        }

        /// <summary>
        /// 派发下载完成事件
        /// </summary>
        private static void DispatchRecordDownLoadComplete(uint id)
        {
            if (OnRecordDownLoadComplete != null)
            {
                OnRecordDownLoadComplete(id);
            }
        }

        private static void DispatchOnLoadRecordErro(uint id)
        {
            if (OnLoadRecordErro != null)
            {
                OnLoadRecordErro(id);
            }
        }

        /// <summary>
        /// Keyed by the FightLogInfo instance; a second call for the same userid overwrites the
        /// earlier power.
        /// </summary>
        public static void AddFightPower(FightLogInfo info, uint userid, int f)
        {
            Dictionary<uint, int> powerDic = null;
            if (fightPowerDic.TryGetValue(info, out powerDic) == false)
            {
                powerDic = new Dictionary<uint, int>();
                fightPowerDic[info] = powerDic;
            }

            powerDic[userid] = f;
        }

        /// <summary>
        /// Returns 0 when the log or the user has no stored power.
        /// </summary>
        public static int GetFightPower(FightLogInfo info, uint userid)
        {
            Dictionary<uint, int> list;
            int v = 0;
            if (fightPowerDic.TryGetValue(info, out list))
            {

                list.TryGetValue(userid, out v);
            }
            return v;
        }
    }

}
