/*
 * Reads and writes player settings and small bits of UI state through Unity PlayerPrefs and the
 * project's PrefsManager, mostly under keys that start with UserManager.roleId, so each role on a
 * device gets its own values. Most methods come in Get/Set pairs that build the same key string.
 * Many setters store TimeManager.serverLocalTimestamp, and the matching getters turn that into a
 * "done today" flag. Lists are stored as comma-joined text and the custom-shop selection as JSON
 * built from nested Hashtables. Two events fire after their setters write, and the class keeps
 * shared static state in the _sb buffer and the isGemUpQuickAdd field.
 */
using Qingame;
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Dalnoro.App.Prefs;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;

namespace Dalnoro.App
{
    /// <summary>
    /// The role id is read again on every call, so a value written under one role is not seen after
    /// UserManager.roleId changes. Keys without the role prefix (frame rate, agreement time, gem
    /// and gear toggles) are shared by every role on the device.
    /// </summary>
    public static class HotfixPlayerPrefsUtil
    {
        //竞技场前十点击时间
        public static Action OnChampionClickTime;

        //怪物入侵选择怪物价阶Id发生变化
        public static Action OnMonsterIntrudeSelectEntryChange;
        /// <summary>
        /// Raised only from SetChampionClickTime, after the timestamp has been written and saved,
        /// so listeners that call GetChampionClickInDay already see the new value.
        /// </summary>
        private static void DispatchChampionClickTime()
        {
            // The null check means nothing happens when there are no subscribers.
            if (OnChampionClickTime != null)
            {
                OnChampionClickTime();
            }
        }

        /// <summary>
        /// Scratch buffer shared by SetQuickButler and GetQuickButler; each of them clears it
        /// before building its key, so text left over from the other call never leaks into a key.
        /// </summary>
        private static StringBuilder _sb = new StringBuilder();

        //其他世界强度提醒
        public static bool isOtherWorldTips
        {
            // With a roleId of 1001 the key is "1001App.OtherWorldTips"; when nothing has been
            // stored the getter falls back to false.
            get
            {
                return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.OtherWorldTips", false);
            }
            set
            {
                PrefsManager.SetBool(UserManager.roleId.ToString() + "App.OtherWorldTips", value);
            }
        }

        //英雄是否展示羁绊
        public static bool isHeroListShowFetter
        {
            // This is the one bag/hero toggle here whose fallback is true, so fetters show until
            // the role turns them off.
            get
            {
                return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.HeroListShowFetter", true);
            }
            set
            {
                PrefsManager.SetBool(UserManager.roleId.ToString() + "App.HeroListShowFetter", value);
            }
        }

        //宝物界面是否展示神器使用信息
        public static bool isBagShowGodWeaponUsed
        {
            get
            {
                return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.BagShowGodWeaponUsed", false);
            }
            set
            {
                PrefsManager.SetBool(UserManager.roleId.ToString() + "App.BagShowGodWeaponUsed", value);
            }
        }

        //宝物界面是否展示宝石使用信息
        public static bool isBagShowGemUsed
        {
            get
            {
                return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.BagShowGemUsed", false);
            }
            set
            {
                PrefsManager.SetBool(UserManager.roleId.ToString() + "App.BagShowGemUsed", value);
            }
        }

        //宝物界面是否展示妖晶使用信息
        public static bool isBagShowFaeris
        {
            get
            {
                return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.BagShowFaeris", false);
            }
            set
            {
                PrefsManager.SetBool(UserManager.roleId.ToString() + "App.BagShowFaeris", value);
            }
        }

        /// <summary>
        /// The key gets timeDefId appended, so each id has its own flag: id 7 with role 1001 gives
        /// "1001App.LegendDialog7". The setter can only write true, and no method in this class
        /// clears the flag.
        /// </summary>
        public static void SetHeroLegendDialog(uint timeDefId)
        {
            PrefsManager.SetBool(UserManager.roleId.ToString() + "App.LegendDialog" + timeDefId.ToString(), true);
        }

        /// <summary>
        /// Returns false until SetHeroLegendDialog has been called for the same timeDefId under the
        /// current role.
        /// </summary>
        public static bool GetHeroLegendDialog(uint timeDefId)
        {
            return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.LegendDialog" + timeDefId.ToString(), false);
        }


        /// <summary>
        /// The key is built from roleId and itemId only, with a fallback of true, so an item the
        /// role has never touched counts as showing its red dot.
        /// </summary>
        public static bool GetBagItemRedShow(uint type, uint itemId)
        {
            return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.ItemRed" + itemId.ToString(), true);
        }

        public static void SetBagItemRedShow(uint type, uint itemId, bool isShow)
        {
            PrefsManager.SetBool(UserManager.roleId.ToString() + "App.ItemRed" + itemId.ToString(), isShow);
        }


        //竞技场点击一次时间
        public static void SetChampionClickTime()
        {
            // The server-local timestamp is stored as decimal text, not as an int, so the full
            // long value survives; GetChampionClickInDay parses it back.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.ChampionClickTimeNew", TimeManager.serverLocalTimestamp.ToString());
            // Save flushes to storage before listeners are notified on the next line.
            PlayerPrefs.Save();
            DispatchChampionClickTime();
        }

        public static bool GetChampionClickInDay()
        {
            // An empty string is the fallback, and the empty check below treats that as "never
            // clicked".
            var time = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.ChampionClickTimeNew", string.Empty);
            if (!string.IsNullOrEmpty(time))
            {
                // Text that does not parse as a long falls through to false instead of throwing.
                if (long.TryParse(time,out var value))
                {
                    // Zero or negative timestamps are treated the same as a missing value.
                    if (value > 0)
                    {
                        // Any exception from IsInTodayTimeLocal is swallowed, and the method then
                        // returns false.
                        try
                        {
                            if (TimeManager.IsInTodayTimeLocal(value))
                            {
                                return true;
                            }
                        }
                        catch {}
                    }
                }
            }

            return false;
        }


        //玩家帐号服务条款时间点
        public static void SetUserAgreementTime(string time)
        {
            // Device-wide and not tied to a role: the text is stored exactly as the caller passes
            // it, and GetUserAgreementTime gives it back with an empty string when unset.
            PlayerPrefs.SetString("App.UserAgreementTime", time);
            PlayerPrefs.Save();
        }

        public static string GetUserAgreementTime()
        {
            return PlayerPrefs.GetString("App.UserAgreementTime", string.Empty);
        }

        //周年庆-珠玉-脚标展示
        public static void SetActivityMonoSelect(bool isHight)
        {
            // Goes through PrefsManager rather than PlayerPrefs directly, like the other bool
            // settings here; the getter falls back to false.
            PrefsManager.SetBool(UserManager.roleId.ToString() + "App.ActivityMonoSelect", isHight);
        }

        //获取周年庆-珠玉-脚标展示
        public static bool GetActivityMonoSelect()
        {
            return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.ActivityMonoSelect", false);
        }

        //羁绊预览
        public static void SetNewCanActiveFetter(uint id, bool b)
        {
            // Keyed per fetter id; the getter falls back to true, so every fetter id counts as new
            // until it is set to false.
            PrefsManager.SetBool(UserManager.roleId.ToString() + "App.NewFetter" + id.ToString(), b);
        }

        public static bool GetNewCanActiveFetter(uint id)
        {
            return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.NewFetter" + id.ToString(), true);
        }
        //限时抽卡，两个界面点击不同的切换动画
        public static void SetActivityMonoJumpAnim(bool flag)
        {
            PrefsManager.SetBool(UserManager.roleId.ToString() + "App.ActivityMonoJumpAni", flag);
        }

        public static bool GetActivityMonoJumpAni()
        {
            return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.ActivityMonoJumpAni", false);
        }
        //限时抽卡，自动抽卡
        public static bool GetActivityMonoAutomatic()
        {
            // Unlike most keys in this class this one has no "App." part, so the full key is
            // roleId followed directly by "ActivityMonoAutomatic".
            return PrefsManager.GetBool(UserManager.roleId.ToString() + "ActivityMonoAutomatic", false);
        }
        public static void SetActivityMonoAutomatic(bool flag)
        {
            PrefsManager.SetBool(UserManager.roleId.ToString() + "ActivityMonoAutomatic", flag);
        }
        public static void SetActivityNewMonoJumpAnim(bool flag)
        {
            PrefsManager.SetBool(UserManager.roleId.ToString() + "App.ActivityNewMonoJumpAni", flag);
        }

        public static bool GetActivityNewMonoJumpAni()
        {
            return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.ActivityNewMonoJumpAni", false);
        }

        //帧率限制
        public static void SetFrameRate(int state)
        {
            // Saved as text, not with SetInt; GetFrameRate parses it back.
            PlayerPrefs.SetString("App.FrameRate", state.ToString());
            PlayerPrefs.Save();
        }

        public static int GetFrameRate()
        {
            // Missing and unparseable values both give 0, so callers cannot tell 0 apart from
            // "never set". For example "60" gives 60 and "abc" gives 0.
            string states = PlayerPrefs.GetString("App.FrameRate");
            if (string.IsNullOrEmpty(states))
            {
                return 0;
            }

            int state;
            if (int.TryParse(states, out state))
            {
                return state;
            } 
            return 0;
        }

        //怪物入侵
        public static void SetMonsterIntrudeChoose(uint group, uint id)
        {
            // The uint is cast to int for SetInt, and GetMonsterIntrudeChoose casts it back to
            // uint, so the same bit pattern round-trips for every id. There is no Save here, so
            // the write lands on disk whenever PlayerPrefs is next flushed.
            PlayerPrefs.SetInt(UserManager.roleId.ToString() + "App.MonsterIntrudeChoose" + group.ToString(), (int)id); // 选择怪物阶段id
            // Fired straight after the write, so a listener that calls GetMonsterIntrudeChoose
            // gets the new id.
            OnMonsterIntrudeSelectEntryChange?.Invoke();
        }

        public static uint GetMonsterIntrudeChoose(uint group)
        {
            // The group number is part of the key, so each group keeps its own choice; 0 means
            // none stored.
            return (uint)PlayerPrefs.GetInt(UserManager.roleId.ToString() + "App.MonsterIntrudeChoose" + group.ToString(), 0);
        }

        //升降仙塔-七星奇功法阵-扩充开启提示功能
        public static void SetOpenFuncPanel(uint funcOpenTipsId)
        {
            // Only one pending id is kept per role: a second call overwrites the first.
            // ClearOpenFuncPanel removes it.
            PlayerPrefs.SetInt(UserManager.roleId.ToString() + "App.OpenFunc",(int) funcOpenTipsId);
        }

        public static void ClearOpenFuncPanel()
        {
            // Checking HasKey first makes a clear with nothing stored do nothing.
            if (PlayerPrefs.HasKey(UserManager.roleId.ToString() + "App.OpenFunc"))
            {
                PlayerPrefs.DeleteKey(UserManager.roleId.ToString() + "App.OpenFunc");
            }
        }

        public static bool TryToGetOpenFuncPanel(out int outValue)
        {
            // -1 is the "not set" sentinel. An id whose cast to int gives -1 would also read back
            // as not set.
            outValue = PlayerPrefs.GetInt(UserManager.roleId.ToString() + "App.OpenFunc", -1);
            if (outValue == -1)
            {
                return false;
            }
 
            return true;
        }

        /// <summary>
        /// 快速战斗-选择
        /// </summary>
        public static void SetFastFightIsUseItem(int choose)
        {
            // Stores the raw choice without Save. GetFastFightIsUseItem uses -1 as the not-set
            // marker, so a stored -1 cannot be told apart from no value.
            PlayerPrefs.SetInt(UserManager.roleId.ToString() + "App.FastFightChoose", choose);
        }

        public static bool GetFastFightIsUseItem(out int outValue)
        {
            // Returns false when nothing is stored and always hands the value back through
            // outValue, which holds -1 in that case.
            outValue = PlayerPrefs.GetInt(UserManager.roleId.ToString() + "App.FastFightChoose", -1);
            if (outValue == -1)
            {
                return false;
            }
            return true;
        }

        //雪域界域
        public static void SetSnowZoneIndex(int index)
        {
            // The index is stored as text and flushed right away.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.SnowZone", index.ToString());
            PlayerPrefs.Save();
        }

        public static int GetSnowZoneIndex()
        {
            // Here an empty value gives -1 but unparseable text gives 0, unlike GetFrameRate,
            // where both give 0. Callers can use -1 to detect "never chosen".
            string states = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.SnowZone");
            if (string.IsNullOrEmpty(states))
            {
                return -1;
            }

            int state;
            if (int.TryParse(states, out state))
            {
                return state;
            }
            return 0;
        }

        //沙域绿洲
        public static void SetSandGreenIndex(int index)
        {
            // Same scheme as the snow zone index, under its own key.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.SandGreen", index.ToString());
            PlayerPrefs.Save();
        }

        public static int GetSandGreenIndex()
        {
            // Empty gives -1, unparseable gives 0, and otherwise the parsed index is returned.
            string states = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.SandGreen");
            if (string.IsNullOrEmpty(states))
            {
                return -1;
            }

            int state;
            if (int.TryParse(states, out state))
            {
                return state;
            }
            return 0;
        }

        //雪域界域阵法
        public static void SetSnowZoneFightJson(string json)
        {
            // The lineup JSON is stored as given, with no check; the getter returns it unchanged,
            // or Unity's empty-string fallback when unset.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.SnowZoneFight", json);
            PlayerPrefs.Save();
        }

        public static string GetSnowZoneFightJson()
        {
            return PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.SnowZoneFight");
        }
        //沙域绿洲阵法
        public static void SetSandGreenFightJson(string json)
        {
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.SandGreenFight", json);
            PlayerPrefs.Save();
        }

        public static string GetSandGreenFightJson()
        {
            return PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.SandGreenFight");
        }

        //伙伴之路阵法
        public static void SetHeroPathPVEFightJson(string json)
        {
            // Same pattern as the two lineup keys above, under the HeroPathPVEFight suffix.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.HeroPathPVEFight", json);
            PlayerPrefs.Save();
        }

        public static string GetHeroPathPVEFightJson()
        {
            return PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.HeroPathPVEFight");
        }

        //雪域界域和沙域绿洲通用阵法
        public static void SetFightJson(string json, string type)
        {
            // The caller's type is used as the whole key suffix, so passing "App.SnowZoneFight"
            // reads and writes the same entry as SetSnowZoneFightJson and GetSnowZoneFightJson.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + type, json);
            PlayerPrefs.Save();
        }

        public static string GetFightJson(string type)
        {
            // Returns Unity's empty-string fallback when nothing has been stored under roleId +
            // type.
            return PlayerPrefs.GetString(UserManager.roleId.ToString() + type);
        }

        public static void SetImmortalFightIndex(int fightWayType, int defendFightWay)
        {
            // The fight-way type is appended to the key, so each type keeps its own stored index;
            // this write does not call Save.
            PlayerPrefs.SetInt(UserManager.roleId.ToString() + "App.ImmortalArrayFomationIndex" + fightWayType.ToString(), defendFightWay);
        }

        public static int GetImmortalFightIndex(int fightWayType)
        {
            // 0 is both the fallback and a value that triggers the built-in defaults below.
            int index = PlayerPrefs.GetInt(UserManager.roleId.ToString() + "App.ImmortalArrayFomationIndex" + fightWayType.ToString(), 0);
            // When nothing is stored (or 0 was stored), types 115, 116 and 117 map to 111, 112 and
            // 113. For example, type 116 with no entry returns 112, while type 120 with no entry
            // returns 0.
            if (index == 0)
            {
                if (fightWayType == 115)
                {
                    return 111;
                }
                if (fightWayType == 116)
                {
                    return 112;
                }
                if (fightWayType == 117)
                {
                    return 113;
                }
            }
            // Any non-zero stored value wins over the built-in defaults.
            return index;
        }

        public static void SetNewMysteryAppendJson(string json)
        {
            // The JSON text is stored as given and flushed at once; the getter returns it
            // unchanged.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.NewMysteryAppend", json);
            PlayerPrefs.Save();
        }

        public static string GetNewMysteryAppendJson()
        {
            return PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.NewMysteryAppend");
        }

        //排行榜点击红点
        public static void SetRankSystemRankPanelCLick()
        {
            // Stores when the panel was clicked; GetRankSystemRankPanelCLick only checks whether
            // that time falls today.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.RankSystemRankPanelClick", TimeManager.serverLocalTimestamp.ToString());
            PlayerPrefs.Save();
        }
        //排行榜点击红点
        public static bool GetRankSystemRankPanelCLick()
        {
            // No stored value means not clicked today, so the method returns false.
            string timestamp = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.RankSystemRankPanelClick");
            if (string.IsNullOrEmpty(timestamp))
            {
                return false;
            }

            // The stored text goes through the ToLong extension before the today check.
            return TimeManager.IsInTodayTimeLocal(timestamp.ToLong());
        }

        //排行榜进入的门户按钮发生点击(给一个可点击的Tag提示，逻辑比较特殊其他地方涉及到采用重写)
        public static Action<string> OnSetCLickOnceType;
        /// <summary>
        /// type is used as the full key suffix after roleId, so callers choose the key namespace
        /// and can reach keys used by other methods.
        /// </summary>
        public static void SetCLickOnceType(string type)
        {
            // Stores the current server-local timestamp, so a later GetCLickOnceType with the same
            // type is true for the rest of that day.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + type, TimeManager.serverLocalTimestamp.ToString());
            PlayerPrefs.Save();
            // Listeners get the same type string that was just saved.
            DispatchOnSetCLickOnceType(type);
        }

        //排行榜点击红点
        public static bool GetCLickOnceType(string type)
        {
            // Mirrors SetCLickOnceType: an empty or missing entry returns false, and otherwise the
            // result depends on whether the stored time falls today.
            string timestamp = PlayerPrefs.GetString(UserManager.roleId.ToString() + type);
            if (string.IsNullOrEmpty(timestamp))
            {
                return false;
            }

            return TimeManager.IsInTodayTimeLocal(timestamp.ToLong());
        }

        //巅峰竞技场最近退出竞技场时间
        public static void SetTopArenaLastEnterTime()
        {
            // The method name says enter, while the comment above it says exit; the stored value
            // is simply the time of this call.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.TopArenaLastEnterTime", TimeManager.serverLocalTimestamp.ToString());
            PlayerPrefs.Save();
        }
        public static DateTime GetTopArenaLastEnterTime()
        {
            string timestamp = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.TopArenaLastEnterTime");
            // Missing or unparseable text gives DateTime.MinValue, which callers can treat as
            // "never".
            if(!long.TryParse(timestamp, out long t))
            {
                return DateTime.MinValue;
            }
            return t.ToDateTime();
        }

        //公会排位赛Tab发生的点击
        public static void SetTopArenaFightGrupClick(int season, int fightGroup)
        {
            // Season and group are joined with a comma in the key: season 3 and group 2 give
            // "...App.TopArenaFightGroupClick3,2".
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.TopArenaFightGroupClick" + season.ToString() + "," + fightGroup.ToString(), TimeManager.serverLocalTimestamp.ToString());
            PlayerPrefs.Save();
        }
        public static bool GetTopArenaFightGrupClick(int season, int fightGroup)
        {
            // Only whether the key exists is checked, and the stored timestamp is ignored. Once
            // set, the click counts for that season and group until the key is deleted.
            return PlayerPrefs.HasKey(UserManager.roleId.ToString() + "App.TopArenaFightGroupClick" + season.ToString() + "," + fightGroup.ToString());
        }

        //巅峰竞技场-今日是否开启过匹配提示
        public static void SetTopArenaOpenTips()
        {
            // Records when the matching tip was shown; the getter compares calendar days.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.TopArenaOpenTips", TimeManager.serverLocalTimestamp.ToString());
            PlayerPrefs.Save();
        }
        public static bool GetTopArenaOpenTips()
        {
            // HasKey guards the parse, so a role that never saw the tip gets false.
            if (PlayerPrefs.HasKey(UserManager.roleId.ToString() + "App.TopArenaOpenTips"))
            {
                string timestamp = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.TopArenaOpenTips");
                // Compares year, month and day of the server-local "now" with the stored time
                // after ToLong and ToDateTime. Times from 00:00 to 23:59 of the same date match,
                // and the next date does not.
                System.DateTime nedDate = TimeManager.GetServerLocalDateTime();
                System.DateTime lastDate = timestamp.ToLong().ToDateTime();
                return nedDate.Year == lastDate.Year && nedDate.Month == lastDate.Month && nedDate.Day == lastDate.Day;
            }
            return false;
        }

        //生日邮件红点
        public static bool GetBirthdayCardOpen()
        {
            // Same same-day check as GetTopArenaOpenTips, applied to the birthday card key.
            if (PlayerPrefs.HasKey(UserManager.roleId.ToString() + "App.BirthDayOpen"))
            {
                string timestamp = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.BirthDayOpen");
                System.DateTime nedDate = TimeManager.GetServerLocalDateTime();
                System.DateTime lastDate = timestamp.ToLong().ToDateTime();
                return nedDate.Year == lastDate.Year && nedDate.Month == lastDate.Month && nedDate.Day == lastDate.Day;
            }
            return false;
        }
        public static void SetBirthdayCardOpen()
        {
            // Writing now makes GetBirthdayCardOpen true for the rest of that server-local day.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.BirthDayOpen", TimeManager.serverLocalTimestamp.ToString());
            PlayerPrefs.Save();
        }


        //刮刮乐
        /// <summary>
        /// 获取刮卡的最后一个抽取id
        /// </summary>
        /// <returns>最大次数划刮结果id</returns>
        public static string GetScratchCardLastSubId()
        {
            // null is passed as the fallback, so callers get null rather than an empty string when
            // nothing was stored for this role.
            return PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.ScratchCard", null);
        }

        /// <summary>
        /// 设置刮卡的最后一个抽取id
        /// </summary>
        public static void SetScratchCardLastSubId(string lastDraw)
        {
            // No Save here, so the write is flushed whenever PlayerPrefs next saves.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.ScratchCard", lastDraw);
        }

        //自选limit异常处理
        public static void SetLastCustomShopHandleError()
        {
            // Records when the custom-shop error window was last handled; the getter returns it as
            // a DateTime.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.ActivityCustomShopErroWindow", TimeManager.serverLocalTimestamp.ToString());
            PlayerPrefs.Save();
        }
        public static DateTime GetLastCustomShopHandleError()
        {
            string timestamp = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.ActivityCustomShopErroWindow");
            // Missing or unparseable text gives DateTime.MinValue, as in GetTopArenaLastEnterTime.
            if (!long.TryParse(timestamp, out long t))
            {
                return DateTime.MinValue;
            }
            return t.ToDateTime();
        }

        /// <summary>
        /// Copies the three-level dictionary into nested Hashtables, because the value handed to
        /// JsonUtil.jsonEncode is a Hashtable. pay picks one of two keys, so paid and free
        /// selections are kept apart.
        /// </summary>
        public static void SetCustomShopSelect(Dictionary<uint, Dictionary<uint, Dictionary<uint, int>>> selectInfo, bool pay = false)
        {
            // Each level becomes its own Hashtable. For example {1:{2:{3:5}}} turns into a
            // Hashtable whose entry 1 holds a Hashtable whose entry 2 maps 3 to 5.
            Hashtable ht = new Hashtable();
            foreach (var a in selectInfo)
            {
                Hashtable subHt = new Hashtable();
                foreach (var b in a.Value)
                {
                    Hashtable subSubHt = new Hashtable();
                    foreach (var c in b.Value)
                    {
                        subSubHt[c.Key] = c.Value;
                    }
                    subHt[b.Key] = subSubHt;
                }
                ht[a.Key] = subHt;
            }
            // Both branches encode the same table; only the key suffix differs, with or without
            // "Pay".
            if (pay)
            {
                PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.ActivityCustomShopPay", JsonUtil.jsonEncode(ht));
                PlayerPrefs.Save();
            }
            else
            {
                PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.ActivityCustomShop", JsonUtil.jsonEncode(ht));
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Rebuilds the structure written by SetCustomShopSelect from the key that pay picks.
        /// Returns null when nothing is stored or the decoded root is not a Hashtable.
        /// </summary>
        public static Dictionary<uint, Dictionary<uint, Dictionary<uint, int>>> GetCustomSelect(bool pay = false)
        {
            string lastDrawsJson;
            if(pay)
            {
                lastDrawsJson = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.ActivityCustomShopPay");
            }
            else
            {
                lastDrawsJson = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.ActivityCustomShop");
            }
            // Logs the raw stored JSON each time it is read, including when it is empty.
            Debug.Log(lastDrawsJson);
            if (string.IsNullOrEmpty(lastDrawsJson))
                return null;

            var result = new Dictionary<uint, Dictionary<uint, Dictionary<uint, int>>>();
            // The empty result is created first but is discarded when decoding does not yield a
            // Hashtable.
            if (!(JsonUtil.jsonDecode(lastDrawsJson) is Hashtable ht))
                return null;
            // The foreach casts every key to string and then parses it with uint.Parse, so a key
            // that is not a numeric string throws instead of being skipped.
            foreach (string key in ht.Keys)
            {
                Dictionary<uint, Dictionary<uint, int>> subResult = new Dictionary<uint, Dictionary<uint, int>>();
                // The inner dictionary is added before it is filled, so an outer key whose value
                // is not a Hashtable still shows up with an empty inner dictionary.
                result[uint.Parse(key)] = subResult;
                if (ht[key] is Hashtable subHt)
                {
                    foreach (string subKey in subHt.Keys)
                    {
                        Dictionary<uint, int> resultDict = new Dictionary<uint, int>();
                        subResult[uint.Parse(subKey)] = resultDict;
                        // The same rule applies one level down: a value that is not a Hashtable
                        // leaves an empty innermost dictionary.
                        if (subHt[subKey] is Hashtable resultHt)
                        {
                            foreach (string resultKey in resultHt.Keys)
                            {
                                // The unboxing cast to int only succeeds if the decoder returned a
                                // boxed int here; any other numeric type throws
                                // InvalidCastException.
                                resultDict[uint.Parse(resultKey)] = (int)resultHt[resultKey];
                            }
                        }
                    }
                }
            }
            return result;
        }

        //转运扭蛋-跳过动画
        public static void SetCapsuleToySkipAnim(bool skipAnim)
        {
            // A per-role skip-animation toggle through PrefsManager; the getter falls back to
            // false.
            PrefsManager.SetBool(UserManager.roleId.ToString() + "App.ActivityCapsuleToySkipAnim", skipAnim);
        }

        public static bool GetCapsuleToySkipAnim()
        {
            return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.ActivityCapsuleToySkipAnim",false);
        }

        //每日购买钻石优惠
        public static void SetActivityDayShopTips()
        {
            // Stores the start of today, not the current moment, so every purchase made on the
            // same day writes the same value.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.ActivityDayShopTips", TimeManager.serverLocalTodayStart.ToTimestamp().ToString());
        }

        public static bool GetActivityDayShopTips()
        {
            // Without a stored value the fallback is the timestamp of DateTime.MinValue, so a role
            // that never set this gets true.
            string value = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.ActivityDayShopTips", DateTime.MinValue.ToTimestamp().ToString());
            if (long.TryParse(value, out var time))
            {
                // True once today's start is later than the stored day start: set on day D, this
                // reads false for the rest of D and true from D+1 on. Unparseable text also
                // returns true.
                return TimeManager.serverLocalTodayStart.ToTimestamp() > time;
            }
            return true;
        }

        //泛用跳过动画(龙舟)
        public static void SetDragBoatSkipAnim(bool skipAnim)
        {
            // A per-role toggle like SetCapsuleToySkipAnim, under its own key.
            PrefsManager.SetBool(UserManager.roleId.ToString() + "App.ActivityDragBoatSkipAnim", skipAnim);
        }

        public static bool GetDragBoatSkipAnim()
        {
            return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.ActivityDragBoatSkipAnim",false);
        
        }

        //泛用活动自动展示窗口
        public static bool GetActivityPeripheryAutoShow(uint activityId)
        {
            // These keys put an underscore between roleId and "App." and another before the
            // activity id: role 1001 with activity 42 gives
            // "1001_App.ActivityPeripheryAutoShow_42".
            return PrefsManager.GetBool(UserManager.roleId.ToString() + "_App.ActivityPeripheryAutoShow_"+ activityId, false);
        }

        public static void SetActivityPeripheryAutoShow(uint activityId, bool isShowed)
        {
            PrefsManager.SetBool(UserManager.roleId.ToString() + "_App.ActivityPeripheryAutoShow_" + activityId, isShowed);
        }

        //梦境历练
        public static bool GetDreamLandMoppingUpTipShow()
        {
            // Uses the same underscore-prefixed form of key as the periphery methods above.
            return PrefsManager.GetBool(UserManager.roleId.ToString() + "_App.VirtualDreamLandMoppingUpTips", false);
        }
        public static void SetDreamLandMoppingUpTipShow(bool value)
        {
            PrefsManager.SetBool(UserManager.roleId.ToString() + "_App.VirtualDreamLandMoppingUpTips", value);
        }

        //龙腾印章
        public static int GetActivityDragonPrizeACurLayerAward(uint activityId, int layer)
        {
            // string.Join puts "_" between every part: role 1001, activity 5 and layer 2 give
            // "1001_App.ActivityDragonPrizeCurLayerAward_5_2". "-1" is the fallback text when no
            // award index was stored.
            var awardString = PlayerPrefs.GetString(string.Join("_", UserManager.roleId, "App.ActivityDragonPrizeCurLayerAward", activityId, layer), "-1");
            return awardString.ToInt32();
        }
        public static void SetActivityDragonPrizeACurLayerAward(uint activityId, int layer, int awardIndex)
        {
            // Written as text without Save, so the getter has to convert it back through ToInt32.
            PlayerPrefs.SetString(string.Join("_", UserManager.roleId, "App.ActivityDragonPrizeCurLayerAward", activityId, layer), awardIndex.ToString());
        }

        //龙腾印章地图数据
        public static string GetActivityDragonPrizeMapData(uint activityId)
        {
            // The map JSON is keyed per activity, and the fallback is an empty string.
            return PlayerPrefs.GetString(string.Join("_", UserManager.roleId, "App.ActivityDragonPrizeMapData", activityId), string.Empty);
        }
        public static void SetActivityDragonPrizeMapData(uint activityId, string json)
        {
            PlayerPrefs.SetString(string.Join("_", UserManager.roleId, "App.ActivityDragonPrizeMapData", activityId), json);
        }

        //英雄是否拥有更高神器
        public static long GetHeroHaveGreaterEquip(uint uid)
        {
            // Same underscore-joined form of key; uid 77 for role 1001 gives
            // "1001_App.HeroGreaterEquip_77".
            var key = string.Join("_", UserManager.roleId, "App.HeroGreaterEquip", uid);
            string timeStamp = "";
            timeStamp = PlayerPrefs.GetString(key, timeStamp);
            // Returns the stored timestamp; missing or unparseable text gives 0.
            if (long.TryParse(timeStamp, out long outValue))
            {
                return outValue;
            }
            return 0;
        }
        public static void SetHeroHaveGreaterEquip(uint uid)
        {
            var key = string.Join("_", UserManager.roleId, "App.HeroGreaterEquip", uid);
            PlayerPrefs.SetString(key, TimeManager.serverLocalTimestamp.ToString());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The key is built the same way as in SetThreeThrone further down; 0 means no timestamp
        /// has been stored.
        /// </summary>
        public static long GetThreeThrone()
        {
            var key = string.Join("_", UserManager.roleId, "App.ThreeThrone");
            string timeStamp = PlayerPrefs.GetString(key, "");
            if (long.TryParse(timeStamp, out long outValue))
            {
                return outValue;
            }

            return 0;
        }


        //皮肤展示
        public static bool GetClothShowDraw(uint clothId)
        {
            // In this key clothId comes before the "App." part, unlike most keys in this class.
            var key = string.Join("_", UserManager.roleId, clothId, "App.ClothShowDraw");
            int value = 0;
            value = PlayerPrefs.GetInt(key, value);
            // Only a stored 1 counts as true. A missing key gives the fallback 0, which reads as
            // false.
            return value == 1;
        }

        public static bool SetClothShowDraw(uint clothId, bool value)
        {
            var key = string.Join("_", UserManager.roleId, clothId, "App.ClothShowDraw");
            // The bool is stored as 1 or 0 and flushed right away.
            PlayerPrefs.SetInt(key, value ? 1 : 0);
            PlayerPrefs.Save();
            // The method returns its own input so a caller can set and use the value in one
            // expression.
            return value;
        }

        public static void SetThreeThrone()
        {
            // Writes the timestamp that GetThreeThrone parses back.
            var key = string.Join("_", UserManager.roleId, "App.ThreeThrone");
            string timeStamp = TimeManager.serverLocalTimestamp.ToString();
            PlayerPrefs.SetString(key, timeStamp);
            PlayerPrefs.Save();
        }

        //爱心回礼-动画
        public static void SetActivityLoveGiftAnim(bool flag)
        {
            // A per-role animation toggle through PrefsManager; the getter falls back to false.
            PrefsManager.SetBool(UserManager.roleId.ToString() + "App.ActivityLoveGiftAnim", flag);
        }

        public static bool GetActivityLoveGiftAnim()
        {
            return PrefsManager.GetBool(UserManager.roleId.ToString() + "App.ActivityLoveGiftAnim", false);
        }
        public static void SetActivityLoveGift2List(uint activityId, List<uint> ids)
        {
            // The ids are joined with commas and no trailing comma: [3,7,9] becomes "3,7,9". An
            // empty list stores "", which GetActivityLoveGift2List returns as null.
            string idsText = "";
            for(int i=0;i<ids.Count;++i)
            {
                idsText += ids[i];
                if (i != ids.Count - 1)
                {
                    idsText += ",";
                }
            }
            // In this key the activity id comes right after roleId with no separator: role 12 with
            // activity 34 gives "1234App.ActivityLoveGift2Random".
            PlayerPrefs.SetString(UserManager.roleId.ToString() + activityId.ToString() + "App.ActivityLoveGift2Random", idsText);
        }

        public static void SetActivitySelectTableList(uint activityId, List<uint> ids)
        {
            string idsText = "";
            for (int i = 0; i < ids.Count; ++i)
            {
                idsText += ids[i];
                if (i != ids.Count - 1)
                {
                    idsText += ",";
                }
            }
            // The same comma format as SetActivityLoveGift2List, under a different key suffix.
            PlayerPrefs.SetString(UserManager.roleId.ToString() + activityId.ToString() + "App.ActivitySeletTurntable", idsText);
        }

        public static List<uint> GetSelectTableList(uint activityId)
        {
            // null is the fallback, and the IsNullOrEmpty check turns both a missing key and a
            // stored empty list into a null result.
            string lastDrawsJson = PlayerPrefs.GetString(UserManager.roleId.ToString() + activityId.ToString() + "App.ActivitySeletTurntable", null);
            if (string.IsNullOrEmpty(lastDrawsJson))
                return null;
            // The stored text is split on commas by ToUintArray, and the values are copied into a
            // new List in their stored order.
            uint[] des = lastDrawsJson.ToUintArray(StringSplit.COMMA);
            List<uint> lastIds = new List<uint>();
            foreach (uint id in des)
            {
                lastIds.Add(id);
            }
            return lastIds;
        }

        public static List<uint> GetActivityLoveGift2List(uint activityId)
        {
            // Reads back what SetActivityLoveGift2List wrote, with the same null-for-empty rule.
            string lastDrawsJson = PlayerPrefs.GetString(UserManager.roleId.ToString() + activityId.ToString() + "App.ActivityLoveGift2Random", null);
            if (string.IsNullOrEmpty(lastDrawsJson))
                return null;
            uint[] des = lastDrawsJson.ToUintArray(StringSplit.COMMA);
            List<uint> lastIds = new List<uint>();
            foreach (uint id in des)
            {
                lastIds.Add(id);
            }
            return lastIds;
        }

        public static void SetSnowZoneType(byte type)
        {
            // The byte is widened to int for storage and narrowed again in GetSnowZoneType; 0 is
            // the fallback.
            PlayerPrefs.SetInt(string.Join("_", UserManager.roleId, "App.SnowZoneTab"), type);
            PlayerPrefs.Save();
        }

        public static byte GetSnowZoneType()
        {
            return (byte)PlayerPrefs.GetInt(string.Join("_", UserManager.roleId, "App.SnowZoneTab"), 0);
        }

        public static void SetVirtualDreamlandTeam(List<uint> pos)
        {
            // A null or empty pos list writes an empty string, which GetVirtualDreamlandTeam
            // reports as null.
            StringBuilder sb = new StringBuilder();
            if (pos != null)
            {
                for (int i = 0; i < pos.Count; ++i)
                {
                    sb.Append(pos[i].ToString());
                    if (i != pos.Count - 1)
                    {
                        sb.Append(",");
                    }
                }
            }
            // Here the role id comes after the "App." text instead of before it.
            PlayerPrefs.SetString("App.VirtualDreamlandTeam" + UserManager.roleId.ToString(), sb.ToString());
            PlayerPrefs.Save();
        }

        public static uint[] GetVirtualDreamlandTeam()
        {
            string heroIds = PlayerPrefs.GetString("App.VirtualDreamlandTeam" + UserManager.roleId.ToString());
            // Returns null rather than an empty array when no team has been saved.
            if (string.IsNullOrEmpty(heroIds)) 
            {
                return null;
            }
            return heroIds.ToUintArray(StringSplit.COMMA);
        }

        //商店批量出售选择
        public static void SetShopBatchChoose(List<uint> ids)
        {
            // The ids are joined with commas, so [5,6] is stored as "5,6" and an empty list as "".
            string idStrs = "";
            for (int i = 0; i < ids.Count; ++i)
            {
                idStrs += ids[i].ToString();
                if (i != ids.Count - 1)
                {
                    idStrs += ",";
                }
            }
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.ShopBatchChoose", idStrs);
            PlayerPrefs.Save();
        }

        public static List<uint> GetShopBatchChoose()
        {
            string ids = "";
            ids = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.ShopBatchChoose", ids);
            
            // An empty stored string means no selection and returns null, not an empty list.
            if (string.IsNullOrEmpty(ids))
            {
                return null;
            }
            
            uint[] _ids = ids.ToUintArray(StringSplit.COMMA);
            List<uint> result = new List<uint>();
            foreach (uint id in _ids)
            {
                result.Add(id);
            }
            return result;
        }

        //研究院任务自动设置
        public static void SetLabTaskAutoSet(List<bool> value)
        {
            string idStrs = "";
            for (int i = 0; i < value.Count; ++i)
            {
                // Each bool is written as 1 or 0: [true,false,true] becomes "1,0,1".
                idStrs += (value[i] ? 1 : 0).ToString();
                if (i != value.Count - 1)
                {
                    idStrs += ",";
                }
            }
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.LabTaskAutoSelect", idStrs);
            PlayerPrefs.Save();
        }

        public static List<bool> GetLabTaskAutoSet()
        {
            string ids = "";
            ids = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.LabTaskAutoSelect", ids);

            if (string.IsNullOrEmpty(ids))
            {
                return null;
            }

            // Only a parsed 1 turns back into true, so "1,0,1" gives [true,false,true].
            uint[] _ids = ids.ToUintArray(StringSplit.COMMA);
            List<bool> result = new List<bool>();
            foreach (uint id in _ids)
            {
                result.Add(id == 1);
            }
            return result;
        }

        //研究院任务自动完成设置
        public static void SetLabTaskAutoCompleteSet(List<bool> value)
        {
            // Same 1/0 comma encoding as SetLabTaskAutoSet, under the auto-complete key.
            string idStrs = "";
            for (int i = 0; i < value.Count; ++i)
            {
                idStrs += (value[i] ? 1 : 0).ToString();
                if (i != value.Count - 1)
                {
                    idStrs += ",";
                }
            }
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.LabTaskAutoCompleteSelect", idStrs);
            PlayerPrefs.Save();
        }

        public static List<bool> GetLabTaskAutoCompleteSet()
        {
            string ids = "";
            ids = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.LabTaskAutoCompleteSelect", ids);

            if (string.IsNullOrEmpty(ids))
            {
                return null;
            }

            // Decoded the same way as GetLabTaskAutoSet.
            uint[] _ids = ids.ToUintArray(StringSplit.COMMA);
            List<bool> result = new List<bool>();
            foreach (uint id in _ids)
            {
                result.Add(id == 1);
            }
            return result;
        }

        //宝石升级快捷键
        public static bool isGemUpQuickAdd;//四-12123 宝石升级默认勾选，取消铸魔等级达到n级自动清空材料
        /// <summary>
        /// The static field is updated along with the stored value, so code that reads
        /// isGemUpQuickAdd sees the new setting without reloading it.
        /// </summary>
        public static void SetGemUpQuickAdd(bool flag)
        {
            isGemUpQuickAdd = flag;
            // This key has no role prefix and no "App." part, so one value covers every role on
            // the device.
            PrefsManager.SetBool("GemUpQuickAdd", isGemUpQuickAdd);
            PlayerPrefs.Save();
        }

        public static bool GetGemUpQuickAdd()
        {
            // The getter refreshes the static field from storage, with true as the fallback. Until
            // one of these methods runs, the field keeps the bool default false.
            isGemUpQuickAdd = PrefsManager.GetBool("GemUpQuickAdd", true);
            return isGemUpQuickAdd;
        }

        //易魂-自动保存
        public static void SetGearAutomaticSave(bool flag)
        {
            // A device-wide toggle; the explicit PlayerPrefs.Save flushes whatever
            // PrefsManager.SetBool wrote.
            PrefsManager.SetBool("App.GearAutomaticSave", flag);
            PlayerPrefs.Save();
        }
        public static bool GetGearAutomaticSave()
        {
            return PrefsManager.GetBool("App.GearAutomaticSave", false);
        }

        //易魂-跳过战斗
        public static void SetGearSkipFight(bool flag)
        {
            // The same device-wide pattern as the automatic-save toggle, under its own key.
            PrefsManager.SetBool("App.GearSkipFight", flag);
            PlayerPrefs.Save();
        }
        public static bool GetGearSkipFight()
        {
            return PrefsManager.GetBool("App.GearSkipFight", false);
        }

        //商城快捷购买弹窗
        public static void SetQuickButler(int type, bool flag)
        {
            // Builds roleId + "App.QuickButler" + type in the shared buffer: role 1001 with type 2
            // gives "1001App.QuickButler2".
            _sb.Clear();
            _sb.Append(UserManager.roleId);
            _sb.Append("App.QuickButler");
            _sb.Append(type);
            PrefsManager.SetBool(_sb.ToString(), flag);
            PlayerPrefs.Save();
        }
        public static bool GetQuickButler(int type, bool defaultValue)
        {
            // The getter clears and rebuilds the same key in the shared buffer. The caller
            // supplies the fallback, so different popups can default to on or off.
            _sb.Clear();
            _sb.Append(UserManager.roleId);
            _sb.Append("App.QuickButler");
            _sb.Append(type);
            return PrefsManager.GetBool(_sb.ToString(), defaultValue);
        }


        //喵喵币购买
        public static bool GetActivityCatShop(uint id, string time)
        {
            // The role id comes after "App.ActivityCatShop", joined to the id with an underscore.
            var lastTime = PlayerPrefs.GetString("App.ActivityCatShop" + UserManager.roleId.ToString() + "_" + id.ToString(), string.Empty);
            // An ordinal string comparison: true only when the stored text exactly matches time.
            // Unset entries hold "", so a non-empty time gives false.
            return time == lastTime;
        }

        public static void SetActivityCatShop(uint id, string time)
        {
            // Overwrites the stored time string for this id and flushes it.
            PlayerPrefs.SetString("App.ActivityCatShop" + UserManager.roleId.ToString() + "_" + id.ToString(), time);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Stores the current timestamp, which GetImmortalOpenTips compares with today.
        /// </summary>
        public static void SetImmortalaOpenTips()
        {
            PlayerPrefs.SetString(UserManager.roleId.ToString() + "App.ImmortalOpenTips", TimeManager.serverLocalTimestamp.ToString());
            PlayerPrefs.Save();
        }

        public static bool GetImmortalOpenTips()
        {
            // HasKey guards the read, so a role with no record gets false before any parsing.
            if (PlayerPrefs.HasKey(UserManager.roleId.ToString() + "App.ImmortalOpenTips"))
            {
                string timestamp = PlayerPrefs.GetString(UserManager.roleId.ToString() + "App.ImmortalOpenTips");
                // Converts with ToLong and then asks IsInTodayTimeLocal, the same test
                // GetCLickOnceType uses.
                return TimeManager.IsInTodayTimeLocal(timestamp.ToLong());
            }
            return false;
        }

        /// <summary>
        /// Called only from SetCLickOnceType after the save; with no subscribers it does nothing.
        /// </summary>
        private static void DispatchOnSetCLickOnceType(string type)
        {
            if (OnSetCLickOnceType != null)
            {
                OnSetCLickOnceType(type);
            }
        }
    }
}
