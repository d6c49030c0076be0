/*
 * Loads and resets guild research state, in place of GuildResearchHandler.Initialize and
 * GuildResearchReset. Both send a request over SocketConnection and do their work in the reply
 * callback. The callback changes the handler's private _list in place and then calls a private
 * dispatch method. Initialize fills the list from the reply and pads it so that each research
 * category with definitions has one level entry per definition. The static AllResetIsFree flag is
 * shared by both paths.
 */
using Qingame.Sproto;
using Dalnoro.App.Guild;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using System.Collections.Generic;
using System;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 公会科技
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuildResearchHandler))]
    public class HotGuildResearchHandler
    {
        /// <summary>
        /// Starts true; this type only ever sets it to false, either when the reply's IsFree equals
        /// 1 or after a full reset.
        /// </summary>
        public static bool AllResetIsFree = true;


        [ReplaceFunction]
        public static void Initialize(GuildResearchHandler source)
        {
            List<GuildResearchInfo> _list = (List<GuildResearchInfo>)ClassPrivateTool.GetPrivateField(source, "_list");
            // The list is cleared before sending, so it stays empty between the request and the
            // reply.
            _list.Clear();
            Action<SpRpcResult> _getAction = delegate (SpRpcResult result)
            {
                // A null result skips parsing, but the padding loop below still runs, so
                // categories still get placeholder levels and the dispatch still fires.
                if (result != null)
                {
                    SpObject resultObj = result.Data;
                    resultObj.AsTable();
                                       
                    if (resultObj["ArrayList"] != null)
                    {
                        SpObject[] _tempArr = SpUtil.ToSpObjectArray(resultObj["ArrayList"]);
                        if (_tempArr != null)
                        {
                            for (int _ind = 0; _ind < _tempArr.Length; _ind++)
                            {
                                GuildResearchInfo _guildResearchInfo = CreateSproto(_tempArr[_ind]);
                                _list.Add(_guildResearchInfo);
                            }
                        }
                    }
                    if(resultObj["IsFree"] != null && resultObj["IsFree"].AsInt() == 1)
                    {
                        AllResetIsFree = false;
                    }
                }

                foreach (KeyValuePair<byte, List<GuildResearchDefinition>> item in GuildResearchDefined.GetInstance().GetResarchDefDic())
                {
                    var pro = item.Key;

                    GuildResearchInfo info = null;

                    // The loop does not break, so if the server sent duplicate entries, the last
                    // one with a matching pro is used.
                    for(int i = 0;i < _list.Count;i++)
                    {
                        if(_list[i].pro == pro)
                        {
                            info = _list[i];
                        }
                    }
                    List<GuildResearchDefinition> defList = GuildResearchDefined.GetInstance().GetResearchDefList(pro);
                    // Categories with no definitions are skipped and get no entry in the list.
                    if (defList != null && defList.Count > 0)
                    {
                        if (info == null)
                        {
                            info = new GuildResearchInfo();
                            info.pro = pro;

                            info.levelList = new List<GuildResearchLevelInfo>();

                            _list.Add(info);
                        }

                        // Padding starts at the current level count, so levels sent by the server
                        // are kept and only the missing tail is filled by index. For example, 2
                        // server levels and 5 definitions add new entries for indices 2 to 4,
                        // without setting their level.
                        for (int i = info.levelList.Count; i < defList.Count; i++)
                        {
                            GuildResearchLevelInfo levelInfo = new GuildResearchLevelInfo();
                            GuildResearchDefinition definition = defList[i];
                            levelInfo.researchId = definition.researchId;

                            levelInfo.pro = pro;

                            levelInfo.def = definition;

                            info.levelList.Add(levelInfo);
                        }
                    }


                }




                ClassPrivateTool.CallPrivateMethod(source, "DispatchGuildResearchInfo");
            };
            SocketConnection.Send("c4035", null, _getAction);
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static GuildResearchInfo CreateSproto(SpObject obj)
        {
            // Parses one research category from the server; ParseExtend runs last, so anything it
            // sets overrides the fields assigned above.
            GuildResearchInfo _guildResearchInfo = new GuildResearchInfo();
            if (obj["Pro"] != null)
            {
                _guildResearchInfo.pro = obj["Pro"].AsByte();
            }
            if (obj["IsFree"] != null)
            {
                // An IsFree of 1 sets isFree to false; any other value, or a missing field, leaves
                // it true.
                _guildResearchInfo.isFree = (obj["IsFree"].AsUint() == 1)?false:true;
            }
            else
            {
                _guildResearchInfo.isFree = true;
            }

            _guildResearchInfo.levelList = new List<GuildResearchLevelInfo>();

            // If ToSpObjectArray returns null, levelList stays empty but is never null.
            SpObject[] levelArr = SpUtil.ToSpObjectArray(obj["ResearchList"]);
            if (levelArr != null)
            {
                for (int i = 0; i < levelArr.Length; i++)
                {
                    GuildResearchLevelInfo levelInfo = GuildResearchLevelInfo.CreateProto(levelArr[i]);
                    levelInfo.pro = _guildResearchInfo.pro;
                    _guildResearchInfo.levelList.Add(levelInfo);
                    // isResearched becomes true at the first level above 0 and is not cleared by
                    // later levels.
                    if(_guildResearchInfo.isResearched == false)
                    {
                        if(levelInfo.level > 0)
                        {
                            _guildResearchInfo.isResearched = true;
                        }
                    }
                }
            }
            _guildResearchInfo.ParseExtend(obj);
            return _guildResearchInfo;
        }

        [ReplaceFunction]
        public static void GuildResearchReset(GuildResearchHandler source, bool isPro, byte pro)
        {
            List<GuildResearchInfo> _list = (List<GuildResearchInfo>)ClassPrivateTool.GetPrivateField(source, "_list");
            // isPro true sends Type 2 for the single category pro; false sends Type 1, which
            // resets every category.
            int _type = 0;
            if (isPro)
            {
                _type = 2;
            }
            else
            {
                _type = 1;
            }

            // The reply's contents are not inspected: whenever the callback runs, the local reset
            // is applied.
            Action<SpRpcResult> _resetAction = delegate (SpRpcResult result)
            {
                for(int i = 0;i < _list.Count; i++)
                {
                    // A full reset zeroes every level in every category, clears isResearched and
                    // AllResetIsFree, and leaves each category's isFree alone.
                    if (!isPro)
                    {
                        AllResetIsFree = false;
                        _list[i].isResearched = false;
                        foreach(GuildResearchLevelInfo levelInfo in _list[i].levelList)
                        {
                            levelInfo.level = 0;
                        }
                    }
                    else if(_list[i].pro == pro)
                    {
                        _list[i].isFree = false;
                        foreach (GuildResearchLevelInfo levelInfo in _list[i].levelList)
                        {
                            // A per-category reset keeps levels with researchId 3 or below and
                            // zeroes the rest, so ids 1 to 3 keep their level and 4 and up go to
                            // 0. isResearched is cleared even if a kept level is above 0.
                            if (levelInfo.def.researchId > 3)
                            {
                                levelInfo.level = 0;
                            }
                        }
                        _list[i].isResearched = false;
                    }

                }
                // The dispatch runs after the loop, so listeners see every category already
                // updated.
                ClassPrivateTool.CallPrivateMethod(source, "DispatchGuildResearchReset", pro, isPro);
            };

            SocketConnection.Send("c4037", new SpTable("Type", _type, "Pro", pro), _resetAction);
        }
    }
}
