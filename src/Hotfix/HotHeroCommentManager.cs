/*
 * Replaces the request for the player's own hero likes. A one-shot listener for command c3743 is
 * registered before the request is sent. On reply, the listener removes itself, reloads
 * HeroCommentManager's private liked-id list and its talk id list, fills the LikeUnitId list kept
 * here, marks the like list as requested and raises the manager's private dispatch.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using Dalnoro.App.Comment;
using Dalnoro.App.Net;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroCommentManager))]
    class HotHeroCommentManager
    {
        /// <summary>
        /// Unit ids from the reply's LikeUnitId field. The list is replaced on every reply and
        /// stays empty until the first one arrives.
        /// </summary>
        public static List<uint> LikeUnitId = new List<uint>();
        [ReplaceFunction]
        public static void ReqMySelfLike()
        {
            // Declared as null first so the lambda can refer to itself when it unregisters.
            Action<SpRpcResult> callBackServer = null;
            // The lists obtained here are cleared and refilled in place inside the callback.
            List<uint> _likedIdList = ClassPrivateTool.GetStaticNoPublicField(typeof(HeroCommentManager) , "_likedIdList") as List<uint>;
            List<uint> talkIdList = HeroCommentManager.talkIdList;
            callBackServer = delegate (SpRpcResult result )
            {
                SocketConnection.RemoveCommandListener("c3743", callBackServer);
                uint[] numArray = SpUtil.ToUintArray(result.Data[(object) "Id"]);
                // The liked list is cleared only when Id is present, so a reply without Id keeps
                // the old likes. The talk list and LikeUnitId are always cleared.
                if (numArray != null)
                {
                    _likedIdList.Clear();
                    for (int index = 0; index < numArray.Length; ++index)
                    {
                        _likedIdList.Add(numArray[index]);
                    }
                }
                numArray = SpUtil.ToUintArray(result.Data[(object) "UnitId"]);
                talkIdList.Clear();
                if (numArray != null)
                {
                    for (int index = 0; index < numArray.Length; ++index)
                        talkIdList.Add(numArray[index]);
                }

                uint[] LikeUnitIdNumArray = SpUtil.ToUintArray(result.Data[(object)"LikeUnitId"]);
                HotHeroCommentManager.LikeUnitId.Clear();
                if (LikeUnitIdNumArray != null)
                {
                    for (int index = 0; index < LikeUnitIdNumArray.Length; ++index)
                    {
                        HotHeroCommentManager.LikeUnitId.Add((uint)LikeUnitIdNumArray[index]);
                    }
                }
                // The flag is set before the dispatch, so anything reacting to the dispatch sees
                // the request as done.
                HeroCommentManager.isReqLikeList = true;
                ClassPrivateTool.CallStaticMethod(typeof(HeroCommentManager) ,"DispatchReqMySelfLike", null);
            }; 
            SocketConnection.AddCommandListener("c3743", callBackServer);
            // Sent with no reply callbacks, so the reply arrives only through the command listener
            // registered above.
            SocketConnection.SendAsync("c3743", (SpObject)null, (Action<SpRpcResult>)null, (Action<SpRpcResult>)null);
        }
    }
}
