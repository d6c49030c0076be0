// Stand-in for the client's IGameHotFixInterface: the entry of the hot-fix assembly, which the client starts, ticks and asks.
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Fight;
using Dalnoro.App.Guide;
using Dalnoro.App.Notify;
using Dalnoro.App.Quest;
using Dalnoro.App.Scene;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    public abstract class IGameHotFixInterface
    {
        public abstract void Start();
        public abstract void Update();
        public abstract void OnDestroy();
        public abstract void OnApplicationQuit();
        public abstract void InitAppHandler(bool isInit);
        public abstract void InitAppInvoke();
        public abstract void EnterMainSceneInvoke(bool isInit);
        public abstract void WireBreakingAndReDrawing();
        public abstract void ReLogining();
        public abstract void ParseActivityConfig();
        public abstract void AddPreloadScene();
        public abstract void SetChannelStatistics(Hashtable message);
        public abstract void InitializeFightWayType(Dictionary<int, string> nameDict);
        public abstract void InitializeActivityType(Dictionary<string, string> activityDict, Dictionary<string, string> unActivityDict);
        public abstract void InitializeActivitySubType(Dictionary<string, string> typeDict);
        public abstract void InitializeActivity(Dictionary<string, BaseActivityHandler> dict);
        public abstract void InitFightHandler(Dictionary<int, FightHotfixHandler> handlers);
        public abstract void AddHotfixNotify(Dictionary<int, BaseNotifyHandle> dict);
        public abstract void AddHotfixFightScene(GameObject go);
        public abstract object OnMono2GameDll(string func, params object[] data);
        public abstract bool SceneChangeJump(SceneFightInfo fightInfo);
        public abstract bool JumpToTranType(PanelGoToDefinition def);
        public abstract bool IsFightScene(int type);
        public abstract IGameHotFixQuestProcessInterface GetQuestType(int type);
        public abstract BaseQuestProcess GetQuestProcess(int type);
        public abstract BaseGuideCompleteCondition GetCompleteCondition(GuideCompleteDefinition type);
        public abstract BaseFuncGuideGroup GetBaseFuncGuideGroup(uint id);
    }
}
