/*
 * Handles pay starts and server exchange notifications for awards. PayStart may redirect an award
 * to its paid source award. For a paid award that is not a mail award and has showPush set, it
 * opens PropertyManager and records AwardManager.readyPayId. OnExchangeNotifyFromServer either
 * just updates the purchase count for notice-only messages, or runs ExchangeNotifyFromServer. That
 * method calls AwardManager statics by name, sets lastTime by award kind, records statistics and
 * paid-diamond totals, and dispatches the value change.
 */
using Qingame.Sproto;
using Dalnoro.App.Property;
using Dalnoro.App.Award;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Statistics;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Channel;
using wxb;
using Dalnoro.App.User;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(AwardManager))]
    class HotAwardManager
    {
        static wxb.Hotfix __Hotfix_OnExchangeNotifyFromServer;

        /// <summary>
        /// 本地付费记录，领取后保存
        /// </summary>
        [ReplaceFunction]
        public static void PayStart(uint awardId)
        {
            var def=AwardDefined.GetInstance().GetAwardDefinition(awardId);
            if (def == null)
                return;
            //查看原始奖励ID是否有带付费的原始奖励id
            uint soucreAward=def.SourceAwardId();
            // 0 means there is no source award (see SourceAwardId).
            if (soucreAward != 0)
            {
                var sourceAwardDefinition = AwardDefined.GetInstance().GetAwardDefinition(soucreAward);
                //只有原始付费才替换
                if (sourceAwardDefinition != null && sourceAwardDefinition.mailId == 0 && PayDefined.GetInstance().GetPayDefinitionByAwardId(soucreAward) != null)
                    def = sourceAwardDefinition;
            }
            //除邮件付费奖励和非付费的奖励
            if (!PropertyManager.isOpen && def.mailId == 0 && PayDefined.GetInstance().GetPayDefinitionByAwardId(awardId) != null)
            {
                // mailId and showPush come from def, which may now be the source award, but the
                // pay check above uses the incoming awardId. Example: award 500 with source 100
                // (paid, mailId 0) sets readyPayId to 100 if award 500 has a pay definition.
                if (def.showPush == 1)
                {
                    PropertyManager.OpenGet();
                    AwardManager.readyPayId = def.id;
                }
            }
        }

        /// <summary>
        /// 服务器消息下发兑换信息通知
        /// </summary>
        /// <param name="obj"></param>
        [ReplaceFunction]
        public static void OnExchangeNotifyFromServer(SpRpcResult obj)
        {
            bool IsNotice = false;
            if (obj != null && obj.Data["IsNotice"] != null)
            {
                IsNotice = obj.Data["IsNotice"].AsBoolean();
            }

            // A notice-only message changes only times, which becomes 0 when Count is missing. It
            // skips alerts, statistics and the change dispatch.
            if (IsNotice)
            {
                uint exc_id = obj.Data["Id"].AsUint();
                int times = 0;

                if (obj.Data["Count"] != null)
                {
                    times = obj.Data["Count"].AsInt();
                }

                AwardTimesInfo attr = AwardManager.GetExchangeInfo(exc_id);
                if (attr != null)
                {
                    attr.times = times;
                }
                return;
            }

            ExchangeNotifyFromServer(obj);
        }

        static void ExchangeNotifyFromServer(SpRpcResult obj)
        {
            uint exc_id = obj.Data["Id"].AsUint();
            // ShowPayAlert and ShowPayPush are called by name through ClassPrivateTool, before the
            // times record is updated.
            ClassPrivateTool.CallStaticMethod(typeof(AwardManager), "ShowPayAlert", exc_id);
            ClassPrivateTool.CallStaticMethod(typeof(AwardManager), "ShowPayPush", exc_id);

            AwardTimesInfo attr = AwardManager.GetExchangeInfo(exc_id);
            if (attr != null)
            {
                attr.times = obj.Data["Count"].AsInt();

                if (exc_id == FriendTeamManager.GetPrivilegeId())
                {
                    attr.lastTime = TimeUtil.ToServerLocalDateTime(obj.Data["Time"].AsLong());
                }
                else if (exc_id == (uint)ADID.NormalCardId || exc_id == (uint)ADID.HighCardId)                        //普通和高级的月卡类型
                {
                    attr.lastTime = TimeUtil.ToServerLocalDateTime(obj.Data["Time"].AsLong());
                    ClassPrivateTool.CallStaticMethod(typeof(AwardManager), "CheckSubscribeCard", attr);
                }
                else if (exc_id == (uint)ADID.FireBoardID || exc_id == (uint)ADID.FireBoardID_PRO || exc_id == (uint)ADID.DuplicateCardId || exc_id == (uint)ADID.FundID)
                {
                    // This is the only branch that builds on the stored lastTime: the duplicate
                    // card adds a fixed 2592000 seconds to it instead of reading the server Time.
                    if (attr.Id == DuplicateCardDefined.GetInstance().cardInfo.awardId)
                    {
                        attr.lastTime = attr.lastTime.AddSeconds(2592000);
                    }
                    else
                        attr.lastTime = TimeUtil.ToServerLocalDateTime(obj.Data["Time"].AsLong());

                }
                else
                {
                    // Awards with no special case take the current server local time.
                    attr.lastTime = TimeManager.GetServerLocalDateTime();
                }

				// 礼包付费统计
				AwardStatistics.Invoke(attr);

				if (attr.Id == (uint)ADID.noble)
				{
					UserManager.DispatchNobleChanged();
				}

                if (PayDefined.GetInstance().GetPayDefinitionByAwardId(exc_id) != null)
                {
                    // The first cost entry's count is the paid amount. Gained diamonds are the
                    // DIAMOND reward, plus the DIAMOND_DOUBLE_ONCE currency reward on the first
                    // purchase only (times 1).
                    int cost_diamond = attr.definition.cost[0].count;
                    int get_diamond = 0;

                    AwardInfoDefinition afd = attr.definition.reward.Find(p => p.type == (int)PropertyType.DIAMOND);
                    if (afd != null)
                        get_diamond += afd.count;
                    if (attr.times == 1)
                    {
                        afd = attr.definition.reward.Find(p => p.type == (int)PropertyType.CURRENCY && p.id == CurrencyType.DIAMOND_DOUBLE_ONCE);
                        if (afd != null)
                            get_diamond += afd.count;
                    }

                    ChannelManager.SetChannelStatistics(ChannelType.BuyDiamond);
                    ChannelManager.PaySuccessNotify(cost_diamond, get_diamond);
                    // Integer division drops the remainder, so a cost of 650 adds 6.
                    UserManager.payDiamondMonth += (cost_diamond / 100);
                }
            }

            // The c2031 extension fields are parsed and the change dispatched only when the
            // exchange record exists.
            if (attr != null)
            {
                attr.ParseExtend(obj.Data, "c2031");
                ClassPrivateTool.CallStaticMethod(typeof(AwardManager), "DispatchAwardValueChanged", attr);
            }
        }
    }
}
