// Stand-in for the client's ChannelBase: one sign-in/billing channel; it signs nobody in and takes no payment.
using System.Collections;
using System.Collections.Generic;

namespace Dalnoro.Channel
{
    public class ChannelBase
    {
        // The player's identity as the channel's sign-in gave it (src asks an Android channel for it); none, as nobody signs in here.
        public string identity;

        public string GetIdentity()
        {
            return identity;
        }

        public bool isLogin;
        public string token;
        public readonly List<uint> pendingPays = new List<uint>();
        public readonly List<uint> checkedServers = new List<uint>();

        public virtual void Login(string loginType)
        {
            isLogin = false;
            token = null;
        }

        public virtual void LoginCancel(string reason)
        {
            isLogin = false;
            token = null;
        }

        public virtual void Logout()
        {
            isLogin = false;
            token = null;
        }

        public virtual void CheckServer(uint serverId)
        {
            checkedServers.Add(serverId);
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
