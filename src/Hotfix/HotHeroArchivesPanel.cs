/*
 * Replaces four HeroArchivesPanel methods to add a reward slot under "Props" that shows the hero's
 * award and lets the player claim it. Awake adds a CommonIcon and stores the panel in a static
 * field. OnEnable hides the slot, hooks its click to OnRewardClick and listens for
 * "HeroReqAwardEvent"; OnDisable undoes both. Refresh reads the panel's private _unitDef, toggles
 * the intro labels and puts the slot in one of three states: not activated, activated but
 * unclaimed, or at its claim limit. OnRewardClick checks activation, the claim limit and the cost
 * before sending the claim request, and HeroReqAwardEvent re-runs Refresh when the event's hero id
 * matches the shown hero.
 */
using System;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.Loader;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Utils;
using wxb;
using Qingame.Collections;
using Qingame.Sproto;

/// <summary>
/// 英雄定义面板
/// </summary>
namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease, ReplaceType(typeof(HeroArchivesPanel))]
	class HotHeroArchivesPanel
	{
        /// <summary>
        /// Set in Awake and read by HeroReqAwardEvent, which gets no panel argument; it holds the
        /// most recently awakened panel.
        /// </summary>
        static HeroArchivesPanel _panel;

		/// <summary>
		/// Hooks to the replaced methods' own bodies; each replacement invokes its hook before
		/// adding its behaviour.
		/// </summary>
		static wxb.Hotfix __Hotfix_Awake;
		static wxb.Hotfix __Hotfix_Refresh;
		static wxb.Hotfix __Hotfix_OnEnable;
		static wxb.Hotfix __Hotfix_OnDisable;

		[ReplaceFunction]
		private static void Awake(HeroArchivesPanel panel)
		{
			__Hotfix_Awake.Invoke(panel);
			// Added after the original Awake so that Refresh can find the icon later through
			// GetComponentInChildren.
			AssetManager.AddUIComponent<CommonIcon>(panel.transform.Find("Props/Icon"));
            _panel = panel;
		}

		[ReplaceFunction]
		private static void Refresh(HeroArchivesPanel panel)
		{
			__Hotfix_Refresh.Invoke(panel);
            Transform props = panel.transform.Find("Props"); //奖励容器
            
            if (props != null)
			{
                // Hidden first so that an early return on a missing _unitDef does not leave
                // another hero's reward visible.
                props.gameObject.SetActive(false);
            }

			UnitDefinition _unitDef = panel.GetPrivateField("_unitDef") as UnitDefinition; 
			if(_unitDef == null)
			{
                return;
            }

            Transform t = panel.transform.Find("NoneLabel"); //无英雄介绍
            // Exactly one of NoneLabel and LabelSv is shown: NoneLabel when the introduction is
            // null or empty, LabelSv otherwise.
            if (string.IsNullOrEmpty(_unitDef.introduction))
            {
                if (t != null)
                {
                    t.gameObject.SetActive(true);
                }
				t = panel.transform.Find("LabelSv");
                if (t != null)
                {
                    t.gameObject.SetActive(false);
                }
            }
            else
            {
                if (t != null)
                {
                    t.gameObject.SetActive(false);
                }
                t = panel.transform.Find("LabelSv");
                if (t != null)
                {
                    t.gameObject.SetActive(true);
                }
            }

			Transform item = panel.transform.Find("Props"); //奖励容器
            if (item != null)
			{
				// An awardId of 0 means the hero has no reward, so the slot stays hidden and the
				// state setup below is skipped.
				if (_unitDef.awardId == 0)
				{
					item.gameObject.SetActive(false);
					return;
				}
				item.gameObject.SetActive(true);
				AwardDefinition awardDef = AwardDefined.GetInstance().GetAwardDefinition(_unitDef.awardId);
				CommonIcon itemIcon = item.GetComponentInChildren<CommonIcon>();
				// Only the first reward entry is previewed; if there is none, the icon is not
				// updated.
				if (awardDef != null && awardDef.reward != null && awardDef.reward.Count > 0)
				{
					AwardInfoDefinition Reward = awardDef.reward[0];
					//奖励预览
					if (itemIcon != null)
					{
						UIUtil.UpdateIconShow(itemIcon, Reward.id, Reward.type, Reward.count, false);
						itemIcon.SetSize(70, 70);//减小icon大小
					}
				}
				Transform bg = item.transform.Find("Bg");
				UISprite iconBg = null;
				
				if (bg != null)
				{
					iconBg = bg.GetComponent<UISprite>();
				}

				// Activation is checked before the claim limit, so an inactive hero shows the "not
				// activated" state (grey, Label2) even when the limit is already reached. An
				// active hero under the limit shows in colour with Label; otherwise it is grey
				// with Label1.
				if (!HeroManager.IsEverActive(_unitDef.id, (uint)_unitDef.rank))
				{
					//未激活
					itemIcon.SetGray(true);
					iconBg.SetGray(true);
					Transform t1 = panel.transform.Find("Props/Label");
					if(t1 != null)
					{
						t1.gameObject.SetActive(false);
					}
					Transform t2 = panel.transform.Find("Props/Label1 "); //已领
					if(t2 != null)
					{
						t2.gameObject.SetActive(false);
					}
					Transform t3 = panel.transform.Find("Props/Label2"); //未激活
					if(t3 != null)
					{
						t3.gameObject.SetActive(true);
					}
				}
				else if (!AwardManager.IsToLimitClient(_unitDef.awardId))			
				{
					//已激活 未领取
					itemIcon.SetGray(false);
					iconBg.SetGray(false);
					Transform t1 = panel.transform.Find("Props/Label"); //领取
					if(t1 != null)
					{
						t1.gameObject.SetActive(true);
					}
					Transform t2 = panel.transform.Find("Props/Label1 "); //已领
					if(t2 != null)
					{
						t2.gameObject.SetActive(false);
					}
					Transform t3 = panel.transform.Find("Props/Label2"); //未激活
					if(t3 != null)
					{
						t3.gameObject.SetActive(false);
					}
				}
				else
				{
					//已领取
					itemIcon.SetGray(true);
					iconBg.SetGray(true);
					Transform t1 = panel.transform.Find("Props/Label");
					if(t1 != null)
					{
						t1.gameObject.SetActive(false);
					}
					Transform t2 = panel.transform.Find("Props/Label1 "); //已领
					if(t2 != null)
					{
						t2.gameObject.SetActive(true);
					}
					Transform t3 = panel.transform.Find("Props/Label2"); //未激活
					if(t3 != null)
					{
						t3.gameObject.SetActive(false);
					}
				}
			}
		}


        [ReplaceFunction]
        private static void OnEnable(HeroArchivesPanel panel)
        {
            __Hotfix_OnEnable.Invoke(panel);

            //添加奖励按钮事件
            Transform item = panel.transform.Find("Props");
            if (item != null)
            {
                // Hidden until Refresh decides whether the current hero has an award to show.
                item.gameObject.SetActive(false);
                // The same method group is removed in OnDisable, so repeated enable and disable
                // cycles do not stack click handlers.
                UIEventListener.Get(item.gameObject).onClick += OnRewardClick;
            }
            HotfixEventUtil.AddEventListener("HeroReqAwardEvent", HeroReqAwardEvent);
        }

        [ReplaceFunction]
        private static void OnDisable(HeroArchivesPanel panel)
        {
            __Hotfix_OnDisable.Invoke(panel);

            //删除奖励按钮事件
            Transform item = panel.transform.Find("Props");
            if (item != null)
            {
                UIEventListener.Get(item.gameObject).onClick -= OnRewardClick;
            }
            HotfixEventUtil.RemoveEventListener("HeroReqAwardEvent", HeroReqAwardEvent);
        }

        /// <summary>
        /// Only a boxed uint payload is handled, read as a hero id. Refresh runs only when it
        /// equals the id of the hero on _panel, so events for other heroes are ignored.
        /// </summary>
        static void HeroReqAwardEvent(object o)
        {
            if (_panel == null)
            {
                return;
            }
            if (o != null && o is uint)
            {
                UnitDefinition _unitDef = _panel.GetPrivateField("_unitDef") as UnitDefinition;
                if (_unitDef == null)
                {
                    return;
                }
                if (_unitDef.id == (uint)o)
                {
                    _panel.CallPrivateMethod("Refresh");
                }
            }
        }

        /// <summary>
        /// 英雄定义面板奖励按钮
        /// </summary>
        static void OnRewardClick(GameObject go)
        {
            // The click comes from a child of the panel, so the panel is found by searching up the
            // hierarchy; this lets one static handler serve any panel.
            HeroArchivesPanel heroArchivesPanel = go.GetComponentInParent<HeroArchivesPanel>();
            if (heroArchivesPanel != null)
            {
                UnitDefinition _unitDef = heroArchivesPanel.GetPrivateField("_unitDef") as UnitDefinition;
                if (_unitDef == null)
                {
                    return;
                }
                // Checks run in order: activation, award present, claim limit, then cost. Each
                // failure shows a tip and stops before any request is sent.
                if (!HeroManager.IsEverActive(_unitDef.id, (uint)_unitDef.rank))
                {
                    //未激活
                    UIManager.ShowFloatTips(LangDefined.GetText("英雄未激活!"), 1f);
                    return;
                }
				if (_unitDef.awardId != 0)
				{
					//有奖励
					if(AwardManager.IsToLimitClient(_unitDef.awardId))
					{
						UIManager.ShowFloatTips(LangDefined.GetText("领取次数已达上限!"), 1f);
						return;
					}
					else
					{
                        //判断身上金币的多少 是否足够领取
                        AwardDefinition aDef = AwardDefined.GetInstance().GetAwardDefinition(_unitDef.awardId);
                        // Only the first cost entry is checked, and a cost item id of 0 skips the
                        // check. Example: with a cost count of 100 and 80 of that item held, the
                        // tip names 100 and the item, and no request is sent.
                        if (aDef != null && aDef.cost.Count > 0 && aDef.cost[0].id != 0)//默认读第一个
                        {
                            AwardInfoDefinition cost = aDef.cost[0];

                            ItemDefinition ItemDef = ItemDefined.GetInstance().GetItemDefinition(cost.id);
                            if (ItemDef == null)
                            {
                                UIManager.ShowFloatTips(LangDefined.GetText("物品不存在!"));
                                return;
                            }
                            int _cost = (int)ItemManager.GetItemCount(cost.id);
                            if ((long)_cost < cost.count)
                            {
                                UIManager.ShowFloatTips(String.Format(LangDefined.GetText("本次领取需要消耗{0}{1},您身上的{1}数量不足！"), cost.count, ItemDef.name), 1.0f);
                                return;
                            }
                        }

                        // 如果有开宝箱效果,转移宝箱弹窗界面层级
                        PropertyManager.OpenGet();


						// The slot is not updated here; Refresh runs again when HeroReqAwardEvent
						// arrives carrying this hero id.
						HotfixHeroManager.ReqNewHeroAward(_unitDef.id); //领取奖励
					}
				}
            }
        }
    }
}
