/*
 * Keeps the client's record of read story dialogs and derives red-dot flags from it. Initialize
 * discards the old handler, asks the server for the read list, fills the handler and then fires
 * OnInitializeComplete. IsRed and IsChapterRed combine level-pass state with the handler, so they
 * reflect server data only after initialization completes. ReqFirstReadStoryFinsh claims a story's
 * reward and marks it read locally once the server confirms.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Story
{
    public static class StoryManager
    {
        /// <summary>
        /// Replaced with a fresh instance on every Reset, so code that caches this reference keeps
        /// reading the old records.
        /// </summary>
        public static StoryHandler storyHandler = new StoryHandler();
        public static Action OnInitializeComplete;  //初始化完成
        public static Action OnFirstReadStoryFinsh;  //首次阅读剧情完成
        /// <summary>
        /// Clears only OnInitializeComplete; OnFirstReadStoryFinsh subscribers survive a reset.
        /// </summary>
        public static void Reset()
        {
            OnInitializeComplete = null;
            storyHandler = new StoryHandler();
        }

        /// <summary>
        /// Reset runs first, so subscribers must attach to OnInitializeComplete after this call or
        /// they are dropped.
        /// </summary>
        public static void Initialize()
        {
            Reset();
            storyHandler.Initialize();
            Action<SpRpcResult> successFunc = (SpRpcResult result) =>
            {
                // When the server sends no read list, nothing is marked but completion is still
                // dispatched, so listeners fire on both paths.
                if (result.Data["HaveReadStroy"] != null)
                {
                    uint[] records = SpUtil.ToUintArray(result.Data["HaveReadStroy"]);
                    foreach (var item in records)
                    {
                        storyHandler.AddReadStory(item);
                    }
                }


                DispatchInitializeComplete();
            };
            SocketConnection.SendAsyncDiscRetry("c4145", null, successFunc, null);
        }

        public static bool IsStoryRead(uint dialogPlayBackId)
        {
            return storyHandler.CheckHasRead(dialogPlayBackId);
        }


        //判断章节是否需要红点显示
        public static bool IsChapterRed(uint chapterId)
        {
            var dialogPlaybackList = DialogPlaybackDefined.GetInstance().GetDefinitionList(chapterId);
            for (int i = 0; i < dialogPlaybackList.Count; i++)
            {
                DialogPlaybackDefinition def = dialogPlaybackList[i];
                if (def.unlockType == 1)
                {
                    List<uint> lockParam = def.unlockParams;
                    uint instanceTypeId = lockParam[0];
                    byte InstanceOrder = (byte)lockParam[1];
                    uint level = lockParam[2];
                    DuplicateLevelDefinition duplicateLevelDefinition = DuplicateDefined.GetInstance().GetLevelDefinition(instanceTypeId, level);
                    bool isInstancePass = DuplicateManager.adventureHandler.GetLevelIsPass(instanceTypeId, InstanceOrder, level);
                    if (isInstancePass && IsStoryRead(def.id) == false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        //是否显示红点
        public static bool IsRed()
        {
            // Stops at the first red chapter; an empty chapter list yields false.
            List<uint> idList = DialogPlaybackDefined.GetInstance().GetChapters();
            foreach (var id in idList)
            {
                if (IsChapterRed(id) == true)
                {
                    return true;
                }
            }
            return false;
        }

        public static void DispatchInitializeComplete()
        {
            if (OnInitializeComplete != null)
            {
                OnInitializeComplete();
            }
        }
        public static void DispatchFirstReadStoryFinsh()
        {
            if (OnFirstReadStoryFinsh != null)
            {
                OnFirstReadStoryFinsh();
            }
        }
        //领剧情列表奖励
        public static void ReqFirstReadStoryFinsh(uint dialogPlaybackId)
        {
            PropertyManager.OpenGet();
            Action<SpRpcResult> successFunc = (SpRpcResult result) =>
            {
                PropertyManager.ShowItemList("", 1);
                storyHandler.AddReadStory(dialogPlaybackId);
                DispatchFirstReadStoryFinsh();
            };
            SpTable sptable = new SpTable(new object[] { "Id", dialogPlaybackId });
            SocketConnection.SendAsyncDiscRetry("c4146", sptable, successFunc, null);
        }


    }
}
