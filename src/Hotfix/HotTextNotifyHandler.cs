/*
 * Replaces TextNotifyHandler's announcement handling. Initialize turns the raw text into one of
 * two results: a plain txtNotify string when no [root] marker is present, or TextNewNotifyInfo
 * entries in the static textList, one for each [root] section typed notice or preview. The two
 * completion handlers stamp _textNotifyTime, call Initialize through CallPrivateMethod and decide
 * whether to open the panel. ShowModuleNotifyPanel then opens DesPanel for plain text or
 * NotifyNewPanel for entries.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using wxb;
using Dalnoro.App.Popup;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    /// <inheritdoc />
    /// <summary>
    /// 公告相关
    /// </summary>
    [ReplaceType(typeof(TextNotifyHandler))]
    [AutoInitAndRelease]
    // ReSharper disable once UnusedMember.Global
    internal class HotTextNotifyHandler
    {
        /// <summary>
        /// Static, so all handlers share it; each Initialize clears it, and ShowModuleNotifyPanel
        /// opens NotifyNewPanel only while it holds entries.
        /// </summary>
        public static List<TextNewNotifyInfo> textList = new List<TextNewNotifyInfo>();
        //解析公告
        [ReplaceFunction]
        private static void Initialize(TextNotifyHandler handler, string str)
        {
            handler.txtNotify = null;
            textList.Clear();
            if (string.IsNullOrEmpty(str)) return;
            try
            {
                //此时是默认公告
                if (str.IndexOf("[root]") == -1)
                {
                    // The [root] check here is case-sensitive while the split below ignores case,
                    // so text whose only marker is written [ROOT] is kept whole as plain text.
                    handler.txtNotify = str;
                }
                //解析公告 -- 显示
                else
                {
                    // Text before the first marker becomes section 0 and is parsed like the rest,
                    // so it is kept only if it too has a notice or preview type. Example:
                    // "intro[root][type=notice]..." gives "intro" and "[type=notice]...".
                    string[] texts = System.Text.RegularExpressions.Regex.Split(str, "\\[root\\]", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    if (texts != null && texts.Length > 0)
                    {
                        for (int i = 0; i < texts.Length; i++)
                        {
                            string message = texts[i];
                            // The lazy match ends at the first ']'. Example: from "[type= notice
                            // ][title=A]" it takes "[type= notice ]", drops the ']', splits on '='
                            // and trims " notice " to "notice"; any other type skips the section.
                            Regex type = new Regex("(?i)\\[type\\=[\\s\\S]+?\\]");
                            Match typeMatch = type.Match(message);
                            if (typeMatch != null && !string.IsNullOrEmpty(typeMatch.Value))
                            {
                                string tmpType = typeMatch.Value.Remove(typeMatch.Value.Length - 1);
                                string[] tmpTypeSplit = tmpType.Split('=');
                                if (tmpTypeSplit != null && tmpTypeSplit.Length >= 2)
                                {
                                    tmpType = tmpTypeSplit[1].Trim();
                                    if (tmpType == "notice" || tmpType == "preview") //筛选掉活动文本 只提取公告和预告
                                    {
                                        TextNewNotifyInfo tmpInfo = new TextNewNotifyInfo();
                                        // texId, path and lang use GetValue, which stops at the
                                        // first ']', while title, text and button use
                                        // GetValueCapacity so they may hold bracketed tags, and
                                        // then go through LangDefined.GetText.
                                        tmpInfo.texId = GetValue(message, "texId").ToUInt32();
                                        tmpInfo.title = LangDefined.GetText(GetValueCapacity(message, "title"));
                                        tmpInfo.text = LangDefined.GetText(GetValueCapacity(message, "text"));
                                        tmpInfo.type = tmpType;
                                        tmpInfo.buttonName = LangDefined.GetText(GetValueCapacity(message, "button"));
                                        tmpInfo.path = GetValue(message, "path");
                                        tmpInfo.lang = GetValue(message, "lang").ToBool();
                                        textList.Add(tmpInfo);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // A parse error is logged and swallowed; entries added before it stay in textList.
                Debug.LogError("Notice.txt Error");
            }
        }

        //获取关键信息
        private static string GetValue(string str, string name)
        {
            // name goes into the pattern unescaped, and the value is the text between the first
            // and second '=', trimmed. Example: "[path=a=b]" gives "a"; a missing key gives
            // string.Empty.
            Regex type = new Regex("(?i)\\[" + name + "\\=[\\s\\S]+?\\]");
            Match typeMatch = type.Match(str);
            if (typeMatch != null && !string.IsNullOrEmpty(typeMatch.Value))
            {
                string tmpValue = typeMatch.Value.Remove(typeMatch.Value.Length - 1);
                string[] tmpValueSplit = tmpValue.Split('=');
                if (tmpValueSplit != null && tmpValueSplit.Length >= 2)
                {
                    return tmpValueSplit[1].Trim();
                }
            }
            return string.Empty;
        }

        //调用GetValue 获取详细信息
        private static string GetValueCapacity(string str, string name)
        {
            // Returns the text after "[name=" up to the first ']' that has no '[' between the scan
            // point and it; a ']' with a '[' ahead of it is passed and the scan resumes after it.
            // Example: in "[text=Hi [b]x[/b]!]" the ']' closing [b] and the one closing [/b] are
            // passed, and the last ']' ends the value, giving "Hi [b]x[/b]!".
            string suffix = string.Format("[{0}=", name);
            if (str.IndexOf(suffix) == -1) return string.Empty;
            int index = str.IndexOf(suffix) + suffix.Length;
            int startIndex = index;

            for (int i = 0; i < str.Length; i++)
            {
                int nextOpen = str.IndexOf("[", index);
                int endIndex = str.IndexOf("]", index);
                if (endIndex < nextOpen || nextOpen == -1)
                {
                    return str.Substring(startIndex, endIndex - startIndex);
                }
                index = endIndex + 1;
            }

            return GetValue(str, name);
        }



        /// <inheritdoc />
        /// <summary>
        /// 显示登陆公告面板完成
        /// </summary>
        [ReplaceFunction]
        private static void OnTextNotifyComplete(TextNotifyHandler handler, string data)
        {
            try
            {
                // The steps run in this order: the time is stamped, isNotify set, data parsed by
                // Initialize, and the panel shown with isTips true so an empty parse shows the
                // no-announcement tip; only after that is data saved with WriteTextNotify.
                handler.SetPrivateField("_textNotifyTime", DateTime.Now);
                handler.isNotify = true;
                handler.CallPrivateMethod("Initialize", data);
                handler.ShowModuleNotifyPanel(true);
                handler.CallPrivateMethod("WriteTextNotify", data);
                TalkingDataManager.OnEvent("游戏行为", "客户端登录流程", "弹出公告");
            }
            catch (Exception)
            {
                // Any exception in these steps shows that tip and clears textList and isNotify.
                UIManager.ShowFloatTips(LangDefined.GetText("当前没有公告"));
                textList.Clear();
                handler.isNotify = false;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// 登陆相关公告
        /// </summary>
        [ReplaceFunction]
        private static void OnLoginNotifyComplete(TextNotifyHandler handler, string data)
        {
            try
            {
                handler.SetPrivateField("_textNotifyTime", DateTime.Now);
                // Three outcomes: while IsLoginTextNotify is set, the flag is cleared and the text
                // is parsed, shown and saved; when data differs from what ReadTextNotify returns,
                // it is parsed, shown and saved again; when it is unchanged, it is shown again
                // without saving, but only if IsTodayNotify is false and this handler has not
                // shown it automatically.
                if (App.Prefs.PrefsManager.IsLoginTextNotify) //是否弹出公告 一次[设置]
                {
                    App.Prefs.PrefsManager.IsLoginTextNotify = false;
                    handler.isNotify = true;
                    handler.isAutomaticNotify = true;
                    handler.CallPrivateMethod("Initialize", data);
                    handler.ShowModuleNotifyPanel(false);
                    handler.CallPrivateMethod("WriteTextNotify", data);
                }
                else //版本发生变化 重新弹出公告
                {
                    if (handler.CallPrivateMethod("ReadTextNotify") as string != data)
                    {
                        handler.isNotify = true;
                        handler.isAutomaticNotify = true;
                        handler.CallPrivateMethod("Initialize", data);
                        handler.ShowModuleNotifyPanel(false);
                        handler.CallPrivateMethod("WriteTextNotify", data);
                    }
                    else //手动关闭公告 弹起公告 不弹出公告部分
                    {
                        if (App.Prefs.PrefsManager.IsTodayNotify == false && handler.isAutomaticNotify == false)
                        {
                            App.Prefs.PrefsManager.IsLoginTextNotify = false;
                            handler.isNotify = true;
                            handler.isAutomaticNotify = true;
                            handler.CallPrivateMethod("Initialize", data);
                            handler.ShowModuleNotifyPanel(false);
                        }
                    }
                }
            }
            catch (Exception)
            {
                textList.Clear();
                handler.isNotify = false;
            }
        }

        //显示详细公告信息
        [ReplaceFunction]
        public static void ShowModuleNotifyPanel(TextNotifyHandler handler, bool isTips)
        {
            // Plain text takes precedence over parsed entries, and only the DesPanel path sets
            // IsTodayNotify, which the unchanged-data case of OnLoginNotifyComplete checks.
            if (!string.IsNullOrEmpty(handler.txtNotify))
            {
                App.Prefs.PrefsManager.IsTodayNotify = true;
                UIManager.ShowModule("DesPanel", new string[2] { LangDefined.GetText("系统公告"), handler.txtNotify });
            }
            else
            {
                if (textList != null && textList.Count > 0)
                {
                    UIManager.ShowModule(HotfixUIModuleName.NotifyNewPanel);
                }
                else {
                    // isTips is true from OnTextNotifyComplete and false from the login path, so
                    // only the former shows a tip when there is nothing to show.
                    if (isTips) UIManager.ShowFloatTips(LangDefined.GetText("当前没有公告"));
                }
            }
        }
    }

    internal class TextNewNotifyInfo
    {
        public string title;        //面板名
        public string text;         //文本信息
        public uint texId;          //文本ID
        public string path;         //目标模块path
        public bool lang;           //语言/功能开关
        public string type;         //文本类型(公告和预告）
        public string buttonName;   //按钮名
        public object param1;
        public object param2;
    }
}
