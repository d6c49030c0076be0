/*
 * Stands in for two FriendCompareHandler methods and tracks whether the current compare fight has
 * been settled. Enter clears the settle flag, runs the stored Enter hook and then sets the fight
 * way type to 101. ReqSettle sends the settlement request and, once a reply arrives, keeps its
 * result. A later ReqSettle in the same fight only reopens the result panel from that kept result.
 * Enter must run before each new fight, or ReqSettle keeps showing the previous result.
 */
using Qingame;
using System;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.App.Duplicate;
using Dalnoro.Defined;
using wxb;

using Dalnoro.Mount;
using Qingame.Sproto;
namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(FriendCompareHandler))]
    class HotFriendCompareHandler
    {
        private static wxb.Hotfix __Hotfix_Enter;

        [ReplaceFunction]
        public static void Enter(FriendCompareHandler handler, uint userId,bool isSkipFight)
        {
            // Reset before the hook runs, so the next ReqSettle sends a fresh request instead of
            // replaying the kept result.
            _reqSettle = false;
            __Hotfix_Enter.Invoke(handler, userId, isSkipFight);
            HotFightBaseDecode.fightWayType = 101;
        }

        private static BattleResultInfo _adresult;
        //加标志防止重复请求
        private static bool _reqSettle = false;
        [ReplaceFunction]
        public static void ReqSettle(FriendCompareHandler handler, bool isSkipFight = false)
        {
            // Both checks are needed: the flag alone is set even by a reply without IsWin, which
            // leaves no result to show.
            if (_reqSettle && _adresult != null)
            {
                UIManager.ShowModule("AdventureResultPanel", _adresult);
                return;
            }
            Action<SpRpcResult> Succeed = delegate (SpRpcResult spc)
            {
                // Set on any successful reply, before IsWin is checked, so a reply lacking IsWin
                // still marks the fight as settled.
                _reqSettle = true;
                if (spc.Data["IsWin"] != null)
                {
                    bool isWin = spc.Data["IsWin"].AsBoolean();
                    _adresult = new BattleResultInfo();
                    _adresult.isWin = isWin;
                    _adresult.sceneType = 101;
                    // Only a skipped fight opens the result panel here; in both cases the result
                    // is then passed to the settlement dispatch and to the handler.
                    if (isSkipFight)
                    {
                        _adresult.isSkipFight = true;
                        UIManager.ShowModule("AdventureResultPanel", _adresult);
                    }
                    
                    FightManager.DispatchFightSubSettlement(101, _adresult);
                    // DispatchFinish is private on the handler, so it is called by name through
                    // the reflection helper.
                    ClassPrivateTool.CallPrivateMethod(handler, "DispatchFinish",new System.Object[]{ _adresult });
                }
             
                
            };
            Action<SpRpcResult> Error = delegate (SpRpcResult spc)
            {
                ClassPrivateTool.CallPrivateMethod(handler, "DispatchFinishError", new System.Object[] { spc.Error });
                FightManager.DispatchErrorFightSubSettlement(spc);
            };
            // Sends request "c3581" with no payload; Succeed and Error are the callbacks.
            SocketConnection.SendAsyncDiscRetry("c3581", null, Succeed, Error);
        }
    }
}
