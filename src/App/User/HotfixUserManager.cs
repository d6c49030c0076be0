/*
 * Caches the signed-in role's display settings in static fields: head and attribute titles, honor,
 * skin model, faeries, medals, hide flags, birthday and a top-champion count. SetTitle fills the
 * cache from a login table, putting configured defaults in place of zero ids, and ReLogining
 * clears part of it before the next login. The Req* methods send requests through
 * SocketConnection.SendAsyncDiscRetry and change the cache in their success callbacks; most then
 * raise a static event so listeners refresh. The Overdue and Replace methods change the cache
 * locally without a request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qingame.Sproto;
using Dalnoro.App.Net;
using Dalnoro.App.Popup;
using Dalnoro.App.Queue;
using Dalnoro.App.Rank;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.User
{
    public static class HotfixUserManager
    {
        //意见箱是否可以提交
        public static bool isOpinionLimit { get { return false; } }
        /// <summary>
        /// 角色重新登录重置一些角色展示信息
        /// </summary>
        public static void ReLogining()
        {
            // Clears title, attribute title, honor, hero hide flag, champion count and medals;
            // model, faeries, house hide flag and birthday are left for SetTitle to overwrite on
            // the next login.
            _titleId = default;
            _attrTitle = default;
            _honorId = default;
            _isHandleHeroDetail = false;

            _topChampionTimes = default;

            // MinValue lets the next ReqGetTopChampion pass its 30-second throttle at once.
            _topChampionFlag = default(DateTime);
            _specialFlag = false;
            _medals.Clear();
        }

        static uint _titleId;

        static uint _honorId;

        //卅界
        /// <summary>
        /// 完成卅界第一的次数
        /// </summary>
        static uint _topChampionTimes;

        /// <summary>
        /// Also exposed through medals; SetTitle refills it in place and ReqGetMedal adds or
        /// removes single ids.
        /// </summary>
        static List<uint> _medals = new List<uint>();

        static uint _modelId;

        static uint _attrTitle;

        static uint _faeriesId;

        static bool _isHandleHeroDetail;
        static bool _isHideHouseDetail;

        static uint _birthDayMouth;
        static uint _birthDayDay;

        public static System.Action<bool> OnSetHideHeroDetailEvent;
        public static System.Action<bool> OnSetHideHouseDetailEvent;
        public static System.Action<int,int> OnSetBirthDay;

        public static List<uint> medals => _medals;

        /// <summary>
        /// Full once the count reaches HotProjectDefined.medalNum; e.g. a limit of 3 with 3 medals
        /// gives true.
        /// </summary>
        public static bool isMedalFull => _medals.Count >= HotProjectDefined.medalNum;

        //展示的称号
        public static uint titleId => _titleId;
        //展示的荣耀
        public static uint honorId => _honorId;
        //展示的卅界排名
        public static uint topChampionTimes => _topChampionTimes;
        //展示的模型
        public static uint modelId => _modelId;
        /// <summary>
        /// 属性栏称号
        /// </summary>
        public static uint AttrTitle { get { return _attrTitle; } }
        public static uint faeriesId => _faeriesId;

        /// <summary>
        /// Backed by _isHandleHeroDetail, which SetTitle and ReqSetHideHero write.
        /// </summary>
        public static bool IsHideHeroDetail => _isHandleHeroDetail;
        public static bool IsHideHouseDetail => _isHideHouseDetail;

        //卅界称号的上次拉取时间
        private static DateTime _topChampionFlag = DateTime.MinValue;
        //特殊拉取标识
        private static bool _specialFlag = false;
        //设置称号,荣誉，时装
        public static void SetTitle(Dictionary<object, SpObject> table)
        {
            // Both hide flags start false, so a table without IsHideHero or IsHideHouse means
            // shown.
            _isHandleHeroDetail = false;
            _isHideHouseDetail=  false;

            // A missing or zero TitleId falls back to ProjectDefined's titleId; TitleUsedId below
            // follows the same rule.
            _titleId = (uint)(table.ContainsKey("TitleId") ? table["TitleId"].AsUint() : 0);
            if (_titleId == 0)
            {
                _titleId = ProjectDefined.GetInstance().titleId;
            }

            // Honor has no default: a missing key means 0.
            _honorId = (uint)(table.ContainsKey("HonorId") ? table["HonorId"].AsUint() : 0);
            _modelId = (uint)(table.ContainsKey("ShowSkinId") ? table["ShowSkinId"].AsUint() : 0);
            if (_modelId == 0)
            {
                _modelId = HotProjectDefined.modelId;
            }
            // Medals are replaced, not merged; a null list from Medal leaves the cache empty.
            _medals.Clear();
            if (table.ContainsKey("Medal"))
            {
                List<uint> medals = table["Medal"].ToUintList();
                if (medals != null)
                {
                    _medals.AddRange(medals);
                }
            }
            if (table.ContainsKey("IsHideHero"))
            {
                _isHandleHeroDetail = table["IsHideHero"].AsBoolean();
            }
            if (table.ContainsKey("IsHideHouse")){
                _isHideHouseDetail = table["IsHideHouse"].AsBoolean();
            }
            _faeriesId = (uint)(table.ContainsKey("FaeriesId") ? table["FaeriesId"].AsUint() : 0);
            _attrTitle = (uint)(table.ContainsKey("TitleUsedId") ? table["TitleUsedId"].AsUint() : 0);
            if (_attrTitle == 0)
            {
                _attrTitle = ProjectDefined.GetInstance().titleId;
            }
            // 12/31 is kept when the table has no Birthday.
            _birthDayMouth = 12;
            _birthDayDay = 31;
            if (table.ContainsKey("Birthday"))
            {
                // Birthday is encoded as month * 100 + day, the same form ReqSetBirthDay sends;
                // e.g. 512 gives month 5, day 12.
                int birthday = table["Birthday"].AsInt();
                _birthDayMouth = (uint)(birthday / 100);
                _birthDayDay = (uint)(birthday % 100);
            }
            // Stays null without LastBirthday; the date check below then fails at its first
            // comparison, so .Value is not read on null.
            DateTime? lastbirthDay = default;
            if (table.ContainsKey("LastBirthday"))
            {
                lastbirthDay = TimeUtil.ToServerLocalDateTime(table["LastBirthday"].AsLong());
            }
            DateTime serverTime = TimeManager.GetServerLocalDateTime();
            //当天第一次打开时 如果时生日就打开生日卡界面
            if (serverTime.Year == lastbirthDay?.Year && serverTime.Month == lastbirthDay.Value.Month && serverTime.Day == lastbirthDay.Value.Day) {
                // The card is queued only when LastBirthday is today's server date, today matches
                // the stored birthday and the prefs flag shows it has not been opened.
                if (serverTime.Month == _birthDayMouth && _birthDayDay == serverTime.Day) {
                    if (!HotfixPlayerPrefsUtil.GetBirthdayCardOpen()) {
                        PopupManager.AddModelList(new OpenModuleQueueMessage(QueueHandleType.Popup) { name = HotfixUIModuleName.BitrhDayCarPanel, data = null, isCloseOver = true }, 350);
                    }
                }
            }

        }
        public static uint BirthDayMouth { get { return _birthDayMouth; }}

        public static uint BirthDayDay { get { return _birthDayDay; } }

        public static void RemoveItem(uint item)
        {
            // Only removing the item chosen by SetItemTitle matters. It sets _specialFlag so the
            // next ReqGetTopChampion skips its throttle and reloads the rank list, then picks a
            // new item.
            if (item == _topItem)
            {
                _specialFlag = true;
                SetItemTitle();
            }
        }
        /// <summary>
        /// Item id of the owned group-1 title chosen by SetItemTitle; compared in RemoveItem.
        /// </summary>
        private static uint _topItem;
        //设置道具展示称号
        public static void SetItemTitle()
        {
            List<CustomizeShowDefinition> titleDefs = CustomizeShowDefined.GetInstance().GetList(CustomizeShowType.称号3);
            if (titleDefs != null)
            {
                // Scans backwards, so the last listed definition that is owned and in group 1
                // wins; if none qualifies, _topItem keeps its previous value.
                for (int i = titleDefs.Count - 1; i >= 0; i--)
                {
                    CustomizeShowDefinition definition = titleDefs[i];
                    if (Property.ItemManager.GetItemCount(definition.itemId)>0 && definition.GroupId() == 1)
                    {
                        _topItem = definition.itemId;
                      break;
                    }
                }
            }
        }
        /// <summary>
        /// 设置荣誉隐藏
        /// </summary>
        /// <param name="isHide">true 隐藏荣誉栏 false显示荣誉栏</param>
        /// <param name="callback">设置回调</param>
        public static void ReqSetHideHero(bool isHide, Action<bool> callback)
        {
            // Cache and event change only after the server replies; the callback gets the
            // requested value, not data from the reply.
            Action<SpRpcResult> action = (o) =>
            {
                _isHandleHeroDetail = isHide;
                callback?.Invoke(isHide);
                DispatchSetHideHeroDetailEvent(isHide);
            };
            SocketConnection.SendAsyncDiscRetry("c4339", new SpTable(new object[] { "IsHideHero", isHide }), action);
        }

        public static void ReqSetHideHouse(bool isHide, Action<bool> callback)
        {
            // Same flow as ReqSetHideHero, for the house flag.
            Action<SpRpcResult> action = (o) =>
            {
                _isHideHouseDetail = isHide;
                callback?.Invoke(isHide);
                DispatchSetHideHouseDetailEvent(isHide);
            };
            SocketConnection.SendAsyncDiscRetry("c4373", new SpTable(new object[] { "IsHideHouse", isHide }), action);
        }

        public static void DispatchSetHideHeroDetailEvent(bool isHide)
        {
            OnSetHideHeroDetailEvent?.Invoke(isHide);
        }
        public static void DispatchSetHideHouseDetailEvent(bool isHide)
        {
            OnSetHideHouseDetailEvent?.Invoke(isHide);
        }

        /// <summary>
        /// Reverts to the configured default title and notifies listeners, with no request sent;
        /// TitleOverdue does the same for the head title.
        /// </summary>
        public static void AttrTitleOverdue()
        {
            _attrTitle= ProjectDefined.GetInstance().titleId;
            DispatchAttrTitleUpdate(_attrTitle);
        }

        public static void TitleOverdue()
        {
            _titleId = ProjectDefined.GetInstance().titleId;
            DispatchTitleUpdate(_titleId);
        }

        /// <summary>
        /// Honor has no configured default, so expiry clears it to 0.
        /// </summary>
        public static void HonorOverdue()
        {
            _honorId = 0;
            DispatchHonorUpdate(_honorId);
        }
        //设置称号type 1头顶称号，2属性称号
        public static void ReqSetTitle(uint titleId, int type)
        {
            // Type 1 updates the head title, any other type the attribute title. The id comes from
            // the reply, not from the argument; a reply without Id changes nothing, and a zero id
            // becomes the configured default. Both branches then recompute _topItem.
            Action<SpRpcResult> action = (result) =>
              {
                  //替换称号
                  if (result.Data["Id"] != null)
                  {
                      if (type == 1)
                      {
                          _titleId = result.Data["Id"].AsUint();
                          if (_titleId == 0)
                          {
                              _titleId = ProjectDefined.GetInstance().titleId;
                          }
                          DispatchTitleUpdate(_titleId);
                          SetItemTitle();

                      }
                      else
                      {
                          _attrTitle = result.Data["Id"].AsUint();
                          if (_attrTitle == 0)
                          {
                              _attrTitle = ProjectDefined.GetInstance().titleId;
                          }
                          DispatchAttrTitleUpdate(_attrTitle);
                          SetItemTitle();
                      }
                  }
              };
            SocketConnection.SendAsyncDiscRetry("c4212", new SpTable(new object[] { "Id", titleId, "Type", type }), action);
        }
        //更换头顶称号
        public static void ReplaceHightTitle(uint titleId)
        {
            // No request is sent; unlike ReqSetTitle, a zero id is stored as is.
            _titleId = titleId;
            DispatchTitleUpdate(_titleId);
            SetItemTitle();
        }
        //更换属性称号
        public static void ReplaceHightAttrTitle(uint titleId)
        {
            _attrTitle = titleId;
            DispatchAttrTitleUpdate(_attrTitle);
            SetItemTitle();
        }
        //设置荣誉
        public static void ReqSetHonor(uint honorId)
        {
            // Only the Id from the reply is stored; without it the cache and listeners are left
            // unchanged.
            Action<SpRpcResult> action = (result) =>
              {
                  //替换荣誉
                  if (result.Data["Id"] != null)
                  {
                      _honorId = result.Data["Id"].AsUint();
                      DispatchHonorUpdate(_honorId);
                  }
              };
            SocketConnection.SendAsyncDiscRetry("c4248", new SpTable(new object[] { "Id", honorId }), action);
        }

        /// <summary>
        /// 是否是特殊时装持有人
        /// </summary>
        /// <returns>true 是</returns>
        public static bool IsSpecial()
        {
            // True only when the 卅界王座 rank list is already loaded, non-empty and its first entry
            // is this role; no request is made here.
            if (RankManager.HasRankListData(RankType.卅界王座))
            {
                var rankList = RankManager.GetRankList<RankInfo>(RankType.卅界王座);
                if (rankList != null && rankList.list.Count>0 && rankList.list[0].userId == UserManager.roleId)
                {
                    return true;
                }
            }
            return false;
        }
        //卅界冠军
        public static void ReqGetTopChampion()
        {
            // The count before the request, compared in the callback to decide whether the rank
            // list needs reloading.
            uint times = _topChampionTimes;
            if (!_specialFlag)
            {
                // Unless _specialFlag is set, a call within 30 seconds of the last reply returns;
                // e.g. last reply at 10:00:00 and a call at 10:00:20 is dropped. The time is set
                // in the callback, so repeated calls before a reply are not throttled.
                double sencond = (TimeManager.GetServerLocalDateTime() - _topChampionFlag).TotalSeconds;
                if (sencond < 30)
                    return;
            }
            Action<SpRpcResult> action = (result) =>
              {
                  // A reply without Times counts as 0; a changed count or a pending _specialFlag
                  // clears the flag and requests a fresh 卅界王座 rank list, which IsSpecial reads.
                  _topChampionFlag = TimeManager.GetServerLocalDateTime();
                  if (result.Data["Times"] != null)
                  {
                      _topChampionTimes = result.Data["Times"].AsUint();
                  }
                  else
                  {
                      _topChampionTimes = 0;
                  }
                  if (_topChampionTimes != times || _specialFlag)
                  {
                      _specialFlag = false;
                      RankManager.RequestRankList(RankType.卅界王座);
                  }
              };
            SocketConnection.SendAsyncDiscRetry("c4262", null, action);
        }

        public static bool IsMedal(uint id)
        {
            return _medals.Contains(id);
        }
        //获取勋章id
        public static uint GetMedal(int index)
        {
            // Indexes past the end return 0.
            if (index < _medals.Count)
            {
                return _medals[index];
            }
            return 0;
        }
        //获取勋章
        public static void ReqGetMedal(uint id, bool isAdd)
        {
            // The list changes only after the reply: isAdd appends id, otherwise its first
            // occurrence is removed; OnMedalUpdate gets the id either way.
            Action<SpRpcResult> action = (result) =>
              {
                  if (isAdd)
                  {
                      _medals.Add(id);
                  }
                  else
                  {
                      _medals.Remove(id);
                  }
                  DispatchMedalUpdate(id);
              };
            SocketConnection.SendAsyncDiscRetry("c4273", new SpTable(new object[] { "Id", id, "IsAdd", isAdd }), action);
        }

        //设置模型
        public static void ReqSetModel(uint skinId)
        {
            Action<SpRpcResult> action = (result) =>
              {
                  // A skin id of 0 is stored as the configured default model, which is what
                  // OnModelUpdate receives.
                  _modelId = skinId;
                  if (_modelId == 0)
                  {
                      _modelId = HotProjectDefined.modelId;
                  }
                  DispatchModelUpdate(_modelId);
              };
            SocketConnection.SendAsyncDiscRetry("c4272", new SpTable(new object[] { "SkinId", skinId }), action);
        }
        //删除账号

        public static Action OnUserDelete;

        public static void ReqUserDelete()
        {
            Action<SpRpcResult> action = (result) =>
              {
                  DispatchUserDelete();
              };
            Action<SpRpcResult> error = (result) =>
              {
                  // Error 415 shows an alert; other errors get no handling from this callback,
                  // while success raises OnUserDelete.
                  if (result.Error == 415)
                  {
                      UI.UIManager.ShowAlert("DefaultAlertPanel",
                        LangDefined.GetText("已申请过删除帐号，无需重复申请。"),
                        null,
                        null
                        );
                  }
              };
            SocketConnection.SendAsyncDiscRetry("c3001", null, action, error);
        }

        public static Action<uint> OnFaeriesUpdate;

        public static Action<uint> OnModelUpdate;

        public static Action<uint> OnTitleUpdate;

        public static Action<uint> OnAttrTitleUpdate;

        public static Action<uint> OnHonorUpdate;

        public static Action<uint> OnMedalUpdate;

        public static void ReqSetFaeries(uint faeriesId)
        {
            Action<SpRpcResult> action = (result) =>
            {
                // After the reply the faeries id is stored and listeners are notified through
                // OnModelUpdate with the current model id.
                _faeriesId = faeriesId;
                DispatchModelUpdate(_modelId);
            };
            SocketConnection.SendAsyncDiscRetry("c4369", new SpTable(new object[] { "FaeriesId", faeriesId }), action);
        }

        public static void ReqSetBirthDay(int month,int day)
        {
            // An unchanged date sends nothing; otherwise it goes as month * 100 + day, e.g. 5 and
            // 12 become 512, and the cache changes only after the reply.
            if (_birthDayDay == day && month== _birthDayMouth)
            {
                return;
            }
            Action<SpRpcResult> action = (result) =>
            {
                _birthDayDay = (uint)day;
                _birthDayMouth = (uint)month;
                DispatchSetBirthDay(month,day);
            };
            SocketConnection.SendAsyncDiscRetry("c4398", new SpTable(new object[] { "Birthday", month * 100 + day }), action);
        }

        static void DispatchSetBirthDay(int month, int day)
        {
            OnSetBirthDay?.Invoke(month,day);
        }

        /// <summary>
        /// Each dispatcher checks for null, so raising with no subscribers does nothing.
        /// </summary>
        static void DispatchUserDelete()
        {
            if (OnUserDelete != null)
            {
                OnUserDelete();
            }
        }


        static void DispatchFaeriesUpdate( uint faeriesId)
        {
            if (OnFaeriesUpdate != null)
            {
                OnFaeriesUpdate(faeriesId);
            }
        }

        static void DispatchModelUpdate(uint skinId)
        {
            if (OnModelUpdate != null)
            {
                OnModelUpdate(skinId);
            }
        }

        static void DispatchTitleUpdate(uint titleId)
        {
            if (OnTitleUpdate != null)
            {
                OnTitleUpdate(titleId);
            }
        }
        static void DispatchAttrTitleUpdate(uint titleId)
        {
            if (OnAttrTitleUpdate != null)
            {
                OnAttrTitleUpdate(titleId);
            }
        }

        static void DispatchHonorUpdate(uint titleId)
        {
            if (OnHonorUpdate != null)
            {
                OnHonorUpdate(titleId);
            }
        }

        static void DispatchMedalUpdate(uint id)
        {
            if (OnMedalUpdate != null)
            {
                OnMedalUpdate(id);
            }
        }
        
    }
}
