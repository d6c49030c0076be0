/*
 * Returns an empty error subtitle when errorId is LOBBY_ERROR_NO_USERID and the protocol is
 * "c3584". Every other pair gets the subtitle from the original GetSubTitle.
 */
namespace Dalnoro.Hotfix
{
    using Defined;
    using UnityEngine;
    using wxb;

    /// <summary>
    /// 竞技场搜索不到玩家时，不显示错误副标题
    /// </summary>
    [AutoInitAndRelease, ReplaceType(typeof(ErrorDefined))]
    class HotErrorDefined
    {
        static wxb.Hotfix __Hotfix_GetSubTitle;

        [ReplaceFunction]
        static string GetSubTitle(ErrorDefined def, string protocol, int errorId)
        {
            if (errorId == (int)Protocol.E_LOBBY_ERROR.LOBBY_ERROR_NO_USERID
                && protocol == "c3584")
            {
                return string.Empty;
            }
            return (string)__Hotfix_GetSubTitle.Invoke(def, protocol, errorId);
        }
    }
}
