/*
 * Replaces PlatSettingDefined's extended parsing so that it reads four QQ group attributes from
 * the current XML element into static strings. It also adds HotfixIsJoinGroup, which decides
 * whether joining a group is offered on the running platform. An attribute missing from the
 * element leaves its field null, because XmlReader.GetAttribute returns null in that case.
 */
using System.Xml;
using UnityEngine;
using wxb;
using Dalnoro.Defined;
using Dalnoro.App.Version;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(PlatSettingDefined))]
    public class HotPlatSettingDefined
    {
        /// <summary>
        /// Android平台QQ群key
        /// </summary>
        public static string andQQGroupKey = null;

        /// <summary>
        /// Web平台QQ群key
        /// </summary>
        public static string webQQGroupKey = null;

        /// <summary>
        /// IOS平台QQ群绑定uin
        /// </summary>
        public static string iosQQGroupUin = null;

        /// <summary>
        /// IOS平台QQ群key
        /// </summary>
        public static string iosQQGroupKey = null;

        /// <summary>
        /// 解析扩展属性
        /// </summary>
        [ReplaceFunction]
        static void ParseExtend(PlatSettingDefined defined, XmlReader xr)
        {
            // Attributes are read from the element the reader is on, without moving the reader.
            andQQGroupKey = xr.GetAttribute("andQQGroupKey");
            webQQGroupKey = xr.GetAttribute("webQQGroupKey");
            iosQQGroupUin = xr.GetAttribute("iosQQGroupUin");
            iosQQGroupKey = xr.GetAttribute("iosQQGroupKey");


        }

        /// <summary>
        /// Returns false when social features are off or the operate platform is "qin_qd". Android
        /// then needs andQQGroupKey, iPhone needs both the uin and the key, and every other
        /// platform, the editor included, uses webQQGroupKey.
        /// </summary>
        public static bool HotfixIsJoinGroup()
        {
            if (!HotfixVersionManager.addSocial)
            {
                return false;
            }
            if (Dalnoro.Enums.OperatePlatform.GetCurrent() == "qin_qd")
            {
                return false;
            }
            // The returned instance is discarded; the call is made only for what getting the
            // instance does before the static keys are read.
            PlatSettingDefined.GetInstance();

            if (Application.platform == RuntimePlatform.Android)
            {
                if (!string.IsNullOrEmpty(andQQGroupKey))
                {
                    return true;
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (!string.IsNullOrEmpty(iosQQGroupUin) && !string.IsNullOrEmpty(iosQQGroupKey))
                {
                    return true;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(webQQGroupKey))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
