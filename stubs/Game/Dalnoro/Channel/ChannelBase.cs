// Stand-in for the client's ChannelBase: one sign-in/billing channel. Sign-in is an outside service that is not rebuilt: a sign-in,
// whatever the login type, succeeds as this machine's guest account (its token names the machine), and a cancel in the channel's
// own screen (LoginCancel) fails it; the channel tells ChannelManager, whose listeners hear it. It takes no payment.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dalnoro.Channel
{
    public class ChannelBase
    {
        // The player's identity as the channel's sign-in gave it (src asks an Android channel for it); none, as a guest account has none.
        public string identity;

        public string GetIdentity()
        {
            return identity;
        }

        public bool isLogin;
        public string token;
        public readonly List<uint> pendingPays = new List<uint>();

        public virtual void Login(string loginType)
        {
            isLogin = true;
            token = "guest@" + Environment.MachineName;
            ChannelManager.OnLoginSuccess?.Invoke();
        }

        public virtual void LoginCancel(string reason)
        {
            isLogin = false;
            token = null;
            ChannelManager.OnLoginFailure?.Invoke();
        }

        public virtual void Logout()
        {
            isLogin = false;
            token = null;
        }

        // The channel's check of the server the player enters answers with that server's id.
        public virtual void CheckServer(uint serverId)
        {
            ChannelManager.OnCheckServerResult?.Invoke(serverId.ToString());
        }

        public virtual void Pay(uint awardId)
        {
            pendingPays.Add(awardId);
        }

        // A payment through the channel's own SDK: kept, as Pay keeps it, and never completes.
        public void PaySendNew(uint serverId, uint awardId, string order, float money, string name, int payType, uint groupId, Hashtable extendParams)
        {
            pendingPays.Add(awardId);
        }
    }
}
