/*
 * Keeps a list of mini-game states, one per activity, and updates them from server data and join
 * replies. Initialize and InitJson create a state through Find when none exists; InitJson also
 * parses the JSON into it. JoinActivity looks the state up by id. Parameter PARAM_START marks a
 * game started, special when the result exceeds SUB_NORMAL. Parameter PARAM_AWARD ends it and
 * counts the completion.
 */
using Qingame.Sproto;
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivitySmallGameHandler : BaseActivityHandler
    {
        /// <summary>
        /// 开始/暂停游戏
        /// </summary>
        public const int PARAM_START = 1;
        /// <summary>
        /// 领奖
        /// </summary>
        public const int PARAM_AWARD = 2;
        /// <summary>
        /// 普通状态
        /// </summary>
        public const int SUB_NORMAL = 0;
        /// <summary>
        /// 参数1=1 时候有效 字段: 0 普通状态， 1 找碎片事件进行中
        /// </summary>
        public const int SUB_SPECIAL = 1;


        public override void Reset()
        {
            _list.Clear();
        }

        public override void OnLoginOut()
        {
            _list.Clear();
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
            // Find compares the ActivityInfo reference, while GetSmallGameData compares ids.
            var data = Find(activityInfo);
            if(data == null)
            {
                data = new ActivitySmallGameData();
                data.Init(activityInfo);
                _list.Add(data);
            }
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            ActivitySmallGameData data = Find(info);
            if (data == null)
            {
                 // Init runs before InitJson so countMax and clearType are set first.
                 data = new ActivitySmallGameData();
                data.Init(info);
                _list.Add(data);
            }
            data.InitJson(json);
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            
        }

        /// <summary>
        /// Linear search by activity id; returns null when absent.
        /// </summary>
        public ActivitySmallGameData GetSmallGameData(uint id)
        {
            for(int i=0;i<_list.Count;i++)
            {
                if(_list[i].info!=null && _list[i].info.id == id)
                {
                    return _list[i];
                }
            }
            return null;
        }

        ActivitySmallGameData Find(ActivityInfo info)
        {
            if(_list!=null && _list.Count>0)
            {
                for (int i = 0; i < _list.Count; i++)
                {
                    if (_list[i].info == info)
                    {
                        return _list[i];
                    }
                }
            }
            return null;
            
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            // Fixed notify type for this activity kind.
            return 10059;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
            
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
            
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            ActivitySmallGameData data = GetSmallGameData(info.id);
            // Replies for unknown activities or without a parameter change nothing; other
            // parameter values are ignored.
            if(data!=null && param!=null)
            {
                if(param.Value == PARAM_START)
                {
                    // The first argument is always true in this branch; the special flag comes
                    // from paramResult1, so 1 means a special event and 0 a normal game.
                    data.SetStartTime(param.Value == PARAM_START, paramResult1 > SUB_NORMAL?true:false);
                }else if(param.Value == PARAM_AWARD)
                {
                    data.SetEndGame();
                }
            }   
        }

        /// <summary>
        /// Mini-game states, searched linearly.
        /// </summary>
        List<ActivitySmallGameData> _list = new List<ActivitySmallGameData>();
    }
}
