/*
 * Offers a debug-only command prompt: Text opens an input alert, and OpenTest routes the typed
 * code to one test action. The actions show hotfix text, clear the hotfix init completion flag,
 * overwrite a public static field by reflection, post a form and report on the returned captcha
 * data, or log a test error. Unknown codes do nothing.
 */
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Dalnoro.App.Auth;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Version;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.Guild;
using Dalnoro.App.Global;
using Dalnoro.App.Duplicate;
using Dalnoro.App;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace Dalnoro.App.Util
{
    public static class DebugTestUtil
    {
        public static void OpenTest(string str)
        {
            switch (str)
            {
                case "qysm":
                    UIManager.ShowModule("DesPanel", HotAddictManager.GetDes());
                    break;
                case "qyrg1":  //模拟更新代码（重登清理）
                    ClassPrivateTool.SetPrivateField(GlobalLogic.initHotfix, "_isComplete", false, null);
                    UIManager.ShowFloatTips("更新代码清除,请重新登录");
                    break;
                case "qytest1":  
                    // Overwrites the static login URL with a dummy value and then shows it, so the
                    // tip confirms whether the reflection write took effect.
                    SetStaticPublicField(typeof(AccountHttpUrl), "login", "1111111111111111111111");
                    UIManager.ShowFloatTips(AccountHttpUrl.login);
                    break;
                case "qytest2":
                    Tick.StartCoroutineInvoke(CodeCoroutine());
                    break;
                case "qyut":
                    UIManager.ShowFloatTips(HotfixVersionManager.privacyDate);
                    break;
                case "cszw":
                    Debugger.LogError("test:中文LogError 测试");
                    break;
            }
        }

        /// <summary>
        /// Posts the app id form and waits up to 30 seconds for a reply. If the ct or cp field is
        /// missing, or any exception is thrown while parsing, it shows the load-failure tip.
        /// Otherwise it decodes the base64 cp data and shows a texture size.
        /// </summary>
        private static IEnumerator CodeCoroutine()
        {
            WWWForm request = new WWWForm();
            request.AddField("appid", "YOUR_APP_ID");
            // The using block disposes the request when the coroutine finishes or leaves early
            // through yield break.
            using (UnityWebRequest www = UnityWebRequest.Post("http://203.0.113.10:8002/oauth2/captcha", request))
            {
                www.timeout = 30;
                yield return www.SendWebRequest();
                try
                {
                    Hashtable hashtable = AccountUtil.ResultToHashtable(www);
                    if (hashtable["ct"] == null || hashtable["cp"] == null)
                    {
                        // 验证码加载失败
                        UIManager.ShowFloatTips(LangDefined.GetText("验证码加载失败,请尝试刷新"));
                        yield break;
                    }
                    Texture2D codeTex1 = new Texture2D(1, 1);                    
                    byte[] gif_bytes1 = System.Convert.FromBase64String(hashtable["cp"].ToString());
                    UIManager.ShowFloatTips("width:" + codeTex1.width.ToString() + " height:" + codeTex1.height.ToString());
                }
                catch (Exception)
                {
                    // 验证码加载失败
                    UIManager.ShowFloatTips(LangDefined.GetText("验证码加载失败,请尝试刷新"));
                }
            }
        }
        public static void Text()
        {
            // The prompt appears only in debug builds on servers with an id below 3000; in any
            // other case the call does nothing.
            if (VersionManager.isDebug && UserManager.serverId < 3000u)
            {
                UIManager.ShowAlert("DefaultConfirmMessagePanel", "输入", (input) => {
                    OpenTest((string)input);
                }, null);
            }
        }

        /// <summary>
        /// fieldName must name a public static field of type, and value must be assignable to that
        /// field's type.
        /// </summary>
        public static void SetStaticPublicField(System.Type type, string fieldName, object value)
        {
            BindingFlags field = BindingFlags.Static | BindingFlags.Public;
            type.GetField(fieldName, field).SetValue(null, value);
        }
    }
}
