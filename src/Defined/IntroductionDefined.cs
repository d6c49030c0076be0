/*
 * Groups localized introduction texts by their type column into a dictionary of lists, and picks
 * one for display from a key and a type. Instance rebuilds the dictionary from the "Introduction"
 * stream on each call where the stream is found. GetDes first looks up the key within the type.
 * While the chat panel is in select-only mode it falls back to default rows. Otherwise it returns
 * a shared placeholder whose text is the key.
 */
using Qingame.Utils;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class IntroductionDefined
    {
        /// <summary>
        /// 签名
        /// </summary>
        public const uint FIXED_USER_SIGNATURE = 3;
        public const uint FIXED_GUILD_DES = 2;
        /// <summary>
        /// 工会公告
        /// </summary>
        public const uint FIXED_GUILD_NOTICE = 1;
        /// <summary>
        /// 世界聊天
        /// </summary>
        public const uint FIXED_WORLD_CHAT = 4;
        /// <summary>
        /// 工会聊天
        /// </summary>
        public const uint FIXED_GUILD_CHAT = 5;
        /// <summary>
        /// 队伍聊天
        /// </summary>
        public const uint FIXED_TEAM_CHAT = 6;

        private const string SelectDes = "Introduction";
        private static IntroductionDefined _instance;

        public Dictionary<uint, List<IntroductionDefinition>> desDic = new Dictionary<uint, List<IntroductionDefinition>>();

        public static IntroductionDefined Instance()
        {
            if (_instance == null)
            {
                _instance = new IntroductionDefined();
            }

            byte[] bytes;
            string xml;
            if (DefinedManager.TryByteStream2(SelectDes, out bytes, out xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }

                _instance.Initialize(bytes);
            }

            return _instance;
        }

        private void Initialize(byte[] bytes)
        {
            desDic.Clear();
            // The current group starts at 0, so the first row must belong to a nonzero group,
            // because desList is only assigned when a row's group differs from the tracked one.
            int group = 0;
            List<IntroductionDefinition> desList = null;
            var info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                int[] node = info.nodeList[i];
                IntroductionDefinition des = IntroductionDefinition.Create(info, node);

                if (des.group != group)
                {
                    group = (int)des.group;
                    // Rows of a group need not be consecutive, since a group seen again fetches
                    // its existing list. For example, groups 1, 1, 2, 1 give group 1 three rows
                    // and group 2 one row.
                    if (!desDic.TryGetValue(des.group, out desList))
                    {
                        desList = new List<IntroductionDefinition>();
                        desDic[des.group] = desList;
                    }
                }
                desList.Add(des);
            }
            info.Clear();
        }
        /// <summary>
        /// Shared fallback returned by GetDes. Each fallback call overwrites its des, so a caller
        /// still holding it sees the text from the latest call.
        /// </summary>
        private IntroductionDefinition definition = new IntroductionDefinition() { des = string.Empty };

        public IntroductionDefinition GetDes(string key, uint type)
        {
            if (desDic.TryGetValue(type, out var desList))
            {           
                if (!string.IsNullOrEmpty(key))
                {
                    var def = desList.Find(p => p.key == key);
                    if (def != null)
                        return def;
                }

                // Every list in desDic holds at least one row, because lists are only created
                // while adding a row, so desList[0] always exists here.
                if (HotChatPanel.isOnlySelectChat)
                {
                    if (FIXED_USER_SIGNATURE == type)
                    {
                        var signDef = desList.Find(p => p.id == HotProjectDefined.defaultSign);
                        return signDef != null ? signDef : desList[0];  
                    }
                    else if (FIXED_GUILD_DES == type)
                    {
                        var guildDesDef = desList.Find(p => p.id == HotProjectDefined.defaultGuildSign);
                        return guildDesDef != null ? guildDesDef : desList[0];
                    }
                    else return desList[0];
                }
            }


            // Reached when the type is unknown, or when no key matches outside select-only mode;
            // the raw key is then shown as the text.
            definition.des = key;
            return definition;
        }
    }

    public class IntroductionDefinition
    {
        public uint id;
        public uint group;
        public string des;
        public string key;

        internal static IntroductionDefinition Create(BS2Info bS2Info, int[] node)
        {
            IntroductionDefinition def = new IntroductionDefinition();

            string text;
            bS2Info.TryGetValue(node, "id", out text);
            def.id = text.ToUInt32();

            bS2Info.TryGetValue(node, "type", out text);
            def.group = text.ToUInt32();

            bS2Info.TryGetValue(node, "text", out text);
            def.des = LangDefined.GetText(text);

            bS2Info.TryGetValue(node, "key", out text);
            // An empty key falls back to the id as text, so id 12 becomes key "12".
            if (string.IsNullOrEmpty(text))
                text = def.id.ToString();
            def.key = text;

            // A key that fails the ForbiddenDefined check is still kept. Only a warning is logged,
            // with the id placed directly in front of the message.
            if (!ForbiddenDefined.GetInstance().IsSafeText(def.key))
                Debug.LogWarning(def.id.ToString() + "Introduction Key Error");

            return def;
        }
    }
}
