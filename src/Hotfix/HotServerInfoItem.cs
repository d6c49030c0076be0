/*
 * After the wrapped Init of a server list entry, hides its Now marker and shows it again only in
 * the login scene, with login info present, when the entry's server id equals
 * UserManager.serverId.
 */
using wxb;
using Dalnoro.App.Login;
using Dalnoro.Module;
using Dalnoro.App.Scene;
using Dalnoro.App.User;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 服务器列表的单项
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ServerInfoItem))]
    class HotServerInfoItem
    {
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        static void Init(ServerInfoItem item, ServerInfo serverInfo)
        {
            __Hotfix_Init.Invoke(item, serverInfo);
            var nowTrans = item.transform.Find("Now");
            if (nowTrans != null)
            {
                // The marker is hidden first, so every Init resets it, even for an entry whose id
                // no longer matches.
                nowTrans.gameObject.SetActive(false);
                if (SceneManager.currentType == (int)SceneType.Login && LoginManager.loginInfo != null &&
                    serverInfo.id == UserManager.serverId)
                {
                    nowTrans.gameObject.SetActive(true);
                }
            }
        }
    }
}
