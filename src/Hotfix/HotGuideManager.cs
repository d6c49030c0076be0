/*
 * Changes guide handling in three ways. Selected main city guides are rebuilt as
 * GachaFuncGuideGroup, every guide update is followed by a check for function guides to start, and
 * sending a guide value to the server briefly blocks UI input. SetGuideValueToServer stamps
 * _lastEndTime and registers OnFrame, and OnFrame lifts the block once enough time has passed.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App.Guide;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.App.Guide.GuideManager))]
    internal class HotGuideManager
    {
        private static wxb.Hotfix __Hotfix_DispatchGuideUpdate;

        [wxb.ReplaceFunction]
        static void AddOtherGuide()
        {
            var _mainCityFuncGuideMap = ClassPrivateTool.GetStaticNoPublicField(typeof(Dalnoro.App.Guide.GuideManager), "_mainCityFuncGuideMap") as List<BaseFuncGuideGroup>;
            for (int i = 0; i < _mainCityFuncGuideMap.Count; i++)
            {
                var guide = _mainCityFuncGuideMap[i];
                // Entries with id 501 or 509 are replaced in place by new GachaFuncGuideGroup
                // objects with the same id, so the list keeps its length and order.
                if (guide.id == 501 || guide.id == 509)
                {
                    _mainCityFuncGuideMap[i] = CreateGuide(new GachaFuncGuideGroup(guide.id), guide.id);
                }
            }
        }

        static BaseFuncGuideGroup CreateGuide(BaseFuncGuideGroup heroUp, uint id)
        {
            // An id of 0 means the constructor left it unset. In that case the private _id on
            // BaseFuncGuideGroup is written and a checker and controller are built for that id; a
            // group that already has an id is returned unchanged.
            if (heroUp.id == 0)
            {
                ClassPrivateTool.SetPrivateField(heroUp, "_id", id, typeof(BaseFuncGuideGroup));
                heroUp.checker = new GuideStartCheck(heroUp.id);
                heroUp.controller = new GuideQueueController(heroUp.id);
            }
            return heroUp;
        }

        [wxb.ReplaceFunction]
        static void DispatchGuideUpdate(uint typeId, uint value)
        {
            __Hotfix_DispatchGuideUpdate.Invoke(null, typeId, value);
            GuideManager.CheckFuncGuideStart(true);
        }

        private static DateTime _lastEndTime;

        [wxb.ReplaceFunction]
        public static void SetGuideValueToServer(uint typeId, uint value)
        {
            _lastEndTime = TimeManager.GetServerLocalDateTime();
            Tick.AddFrameInvoke(OnFrame);

            // Adding only when IndexOf returns -1 keeps each typeId in the list once.
            if (Dalnoro.App.Guide.GuideManager._newTempHintGuideCompleteList.IndexOf(typeId) == -1)
            {
                Dalnoro.App.Guide.GuideManager._newTempHintGuideCompleteList.Add(typeId);
            }

            var del = ClassPrivateTool.GetDelegate(typeof(Action<Qingame.Sproto.SpRpcResult>), "OnSetGuideFromServer", typeof(Dalnoro.App.Guide.GuideManager)) as Action<Qingame.Sproto.SpRpcResult>;
            SocketConnection.AddCommandListener("c3041", del);

            SocketConnection.SendDiscRetry("c3041", new Qingame.Sproto.SpTable("Type", typeId, "Id", value), null);
        }

        static void OnFrame()
        {
            // Input stays off until more than 0.6 s of server time has passed since the last send.
            // A frame 0.3 s after is blocked; one 0.7 s after re-enables input and unregisters
            // OnFrame.
            if ((TimeManager.GetServerLocalDateTime() - _lastEndTime).TotalSeconds > 0.6f)
            {
                Tick.RemoveFrameInvoke(OnFrame);
                UIManager.eventEnabled = true;
            }
            else
            {
                UIManager.eventEnabled = false;
            }
        }
    }
}
