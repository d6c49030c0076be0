/*
 * Tracks one mini-game activity: whether a game is running, its start time, a special-event flag
 * and a completion count capped by the definition. Init must run first, because it sets countMax
 * from the first child definition. InitJson then loads server state, and SetStartTime and
 * SetEndGame update it after join replies. Reading count can return 0 on a new day when clearType
 * is 1, and it also trims the stored count to countMax.
 */
using System;
using System.Collections;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivitySmallGameData
    {
        private DateTime _lastAwardTime;
        /// <summary>
        /// A value of 1 makes count read 0 once the last award falls before today's server-local
        /// start.
        /// </summary>
        public int clearType = 0;

        public ActivityInfo info { get; private set; }
        public bool isStartGame { get; private set; }
        public DateTime startTime { get; private set; }
        public bool isSpecialEvent { get; private set; }
        public int countMax { get; private set; }

        /// <summary>
        /// Base value for the next SetEndGame increment; it follows _count after loading and after
        /// each end.
        /// </summary>
        public int laseCount;
        int _count;
        public int count {
            get {
                // With clearType 1 and an award from yesterday, count returns 0 without changing
                // _count.
                if (clearType == 1)
                {
                    if (_lastAwardTime < TimeManager.serverLocalTodayStart)
                    {
                        return 0;
                    }
                }
                // The clamp writes back: countMax 5 with _count 7 returns 5 and stores 5.
                if (_count > countMax)
                {
                    _count = countMax;
                }
                return _count; 
            }
           
        }

        public void Init(ActivityInfo activityInfo)
        {
            info = activityInfo;
            // Without children countMax is 0, so any positive count reads as 0.
            if (info.definition.childList!=null&& info.definition.childList.Count>0)
            {
                ActivitySmallGameDefinition def = info.definition.childList[0] as ActivitySmallGameDefinition;
                clearType = def.clearType;
                countMax = def.count;
            }
            else
            {
                countMax = 0;
            }
            
        }

        public void InitJson(string json)
        {
            // An empty string leaves every field unchanged. Otherwise each missing key resets its
            // field: "st" is the start timestamp, with a positive value meaning started, "sp" the
            // special flag, "ts" the count and "lt" the last award time.
            if (!string.IsNullOrEmpty(json))
            {
                Hashtable hash = Qingame.Utils.JsonUtil.jsonDecode(json) as Hashtable;
                if (hash["st"] != null)
                {
                    isStartGame = Convert.ToInt64(hash["st"]) > 0;
                    startTime = TimeUtil.ToServerLocalDateTime(Convert.ToInt64(hash["st"]));
                }
                else
                {
                    isStartGame = false;
                    startTime = DateTime.MinValue;
                }

                if (hash["sp"] != null)
                {
                    isSpecialEvent = Convert.ToBoolean(hash["sp"]);
                }
                else
                {
                    isSpecialEvent = false;
                }

                if (hash["ts"] != null)
                {
                    _count = Convert.ToInt32(hash["ts"]);
                } else
                {
                    _count = 0;
                }
                laseCount = _count;
                if (hash["lt"] != null) {
                    _lastAwardTime = TimeUtil.ToServerLocalDateTime(Convert.ToInt64(hash["lt"]));
                } else
                {
                    _lastAwardTime = DateTime.MinValue;
                }
            
            }
            
        }

        public void SetStartTime(bool isStart, bool isSpecial)
        {
            isStartGame = isStart;
            // Stopping clears the start time, which makes SetEndGame do nothing.
            startTime = isStart?TimeManager.GetServerLocalDateTime():DateTime.MinValue;
            isSpecialEvent = isSpecial;
        }

        public void SetEndGame()
        {
            // No recorded start means no game to finish.
            if (startTime == DateTime.MinValue) {
                return;
            }
            // A game started yesterday with the last award also before today resets the count to
            // 0. Otherwise it grows from laseCount; for example, 2 becomes 3.
            if (_lastAwardTime > DateTime.MinValue && _lastAwardTime < TimeManager.serverLocalTodayStart && 
                startTime>DateTime.MinValue && startTime<TimeManager.serverLocalTodayStart)// 昨天开始,今天结束
            {
                _count = 0;
                laseCount = 0;
            }
            else
            {
                _count = laseCount + 1;
                laseCount = _count;
            }
            // Ending stamps the award time and clears the running state.
            _lastAwardTime = TimeManager.GetServerLocalDateTime();
            isStartGame = false;
            startTime = DateTime.MinValue;
            isSpecialEvent = false;
        }
        
    }
}
