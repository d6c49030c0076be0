/*
 * Runs the countdown and the state text of one main-scene trial entry. Init stores a
 * TrialPanelDefinition whose id picks the activity. OnEnable calls SetTime, which shows timeLabel
 * only when the function is open and the activity has a time to show, and then RefreshTime.
 * RefreshTime reads remaining seconds from that activity's manager, writes both labels and
 * schedules itself again through a Tick timeout. Because OnDisable clears _def, Init must run
 * again before the next enable or SetTime does nothing; OnDisable and OnDestory cancel the pending
 * timeout.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.Enums;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.Defined;
using Dalnoro.App.TimeDate;
using Dalnoro.App.FairArena;
using Dalnoro.App.AncientWars;
using Dalnoro.App.User;
using Dalnoro.App.ThroneNew;
using Dalnoro.Hotfix;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Qingame.Utils;
namespace Dalnoro.Module
{
	public class MainSceneFuncItemExtend : IGameHotFixItemInterface
	{
		private Transform dayRankBtn;
		
		private TrialPanelDefinition _def;

		/// <summary>
		/// None when no definition is set, which sends RefreshTime to its default branch and hides
		/// the label.
		/// </summary>
		public Dalnoro.Enums.TrialPanelEnum id
		{
			get
			{
				if (_def != null)
				{
					return (TrialPanelEnum)_def.id;
				}
				return TrialPanelEnum.None;
			}
		}
		
		/// <summary>
		/// Not assigned in this class; when it is null, SetTime and RefreshTime return without
		/// scheduling anything.
		/// </summary>
		public UILabel timeLabel;

		public UILabel stateLabel;

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="def">临时入口界面定义</param>
		public void Init(TrialPanelDefinition def)
		{
			_def = def;
		}

		public void SetTime()
		{
			// Cancels any pending refresh first, so a repeated call or an early return leaves no
			// old timeout running.
			Tick.RemoveTimeoutInvoke(SecondsInvoke);
			if (timeLabel == null)
			{
				return;
			}
			if (_def == null)
			{
				return;
			}
			if (LevelOpenVerify.IsOpen((FuncFixedId)_def.funcId))
			{
				switch (id)
				{
					case TrialPanelEnum.DeadlyTrain: //死亡列车
					{
						// A start time of DateTime.MinValue is treated as no scheduled run, and
						// the label is hidden.
						if (DeadlyTrainManager.startTime != System.DateTime.MinValue)
						{
							timeLabel.gameObject.SetActive(true);
							RefreshTime();
						}
						else
						{
							timeLabel.gameObject.SetActive(false);
						}
						break;
					}
					case TrialPanelEnum.HeroPath: //英雄之路
					{
						if (HeroPathPVEManager._startTime != System.DateTime.MinValue)
						{
							timeLabel.gameObject.SetActive(true);
							RefreshTime();
						}
						else
						{
							timeLabel.gameObject.SetActive(false);
						}
						break;
					}
					case TrialPanelEnum.FairArena: //公平竞技场
					{
						timeLabel.gameObject.SetActive(true);
						RefreshTime();
						break;
					}
					case TrialPanelEnum.ThroneDay: //王座每日开放
					{
						timeLabel.gameObject.SetActive(true);
						RefreshTime();
						break;
					}
					case TrialPanelEnum.ThroneNew:
					{
						timeLabel.gameObject.SetActive(true);
						RefreshTime();
						break;
					}
					
					case TrialPanelEnum.HeroLegend:
					{
						timeLabel.gameObject.SetActive(true);
						RefreshTime();
						break;
					}
					case TrialPanelEnum.OtherWorld:
					{
						timeLabel.gameObject.SetActive(true);
						RefreshTime();
						break;
					}
					default:
					{
						timeLabel.gameObject.SetActive(false);
						break;
					}
				}
			}
			else
			{
				timeLabel.gameObject.SetActive(false);
			}
		}

		private void RefreshTime()
		{
			Tick.RemoveTimeoutInvoke(SecondsInvoke);
			if (timeLabel == null)
			{
				return;
			}
			
			switch (this.id)
			{
				case TrialPanelEnum.DeadlyTrain: //死亡列车
				{
					DeadlyTrainManager.CalculateStateAndTime();
					int time = DeadlyTrainManager.remainingTime;
					SetTimeLabel(time);
					stateLabel.text = DeadlyTrainManager.isOpening ? LangDefined.GetText("结束") : LangDefined.GetText("开始");
					// Schedules the next refresh with a delay of 60; each RefreshTime call cancels
					// the previous timeout first.
					Tick.AddTimeoutInvoke(SecondsInvoke, 60);
					break;
				}
				case TrialPanelEnum.HeroPath: //英雄之路
				{
					// The end time comes from the PVE manager when its config is open, otherwise
					// from HeroPathManager.
					if (HeroPathPVEManager.HeroPathPVEConfigOpen())
					{
						var timeSpan = HeroPathPVEManager.GetEndTime() - TimeManager.GetServerLocalDateTime();
						SetTimeLabel((long) timeSpan.TotalSeconds);
						stateLabel.text = LangDefined.GetText("结束");
						Tick.AddTimeoutInvoke(SecondsInvoke, 60);
					}
					else
					{
						var timeSpan = HeroPathManager.GetEndTime() - TimeManager.GetServerLocalDateTime();
						SetTimeLabel((long) timeSpan.TotalSeconds);
						stateLabel.text = LangDefined.GetText("结束");
						Tick.AddTimeoutInvoke(SecondsInvoke, 60);
					}
					break;
				}
				case TrialPanelEnum.FairArena: //公平竞技场
				{
					System.DateTime currTime = TimeManager.GetServerLocalDateTime();
					var time = (FairArenaManager.endTime - currTime);
					long sec = (long) time.TotalSeconds;

					// Outside the open time the countdown shows zero, whatever endTime holds.
					if (!FairArenaManager.IsOpenTime(false))
					{
						sec = 0;
					}
					SetTimeLabel(sec);
					stateLabel.text = LangDefined.GetText("结束");
					Tick.AddTimeoutInvoke(SecondsInvoke, 60);
					break;
				}
				case TrialPanelEnum.ThroneDay: //王座每日开放
				{
					System.DateTime currTime = TimeManager.GetServerLocalDateTime();
					var time = (AncientWarsManager.nextTime - currTime);
					long sec = (long) time.TotalSeconds;

					if (!AncientWarsManager.IsOpenTime())
					{
						stateLabel.text = LangDefined.GetText("开启");
					}
					else
					{
						stateLabel.text = LangDefined.GetText("结束");
					}
					SetTimeLabel(sec);
					Tick.AddTimeoutInvoke(SecondsInvoke, 60);
					break;
				}
				case TrialPanelEnum.ThroneNew: //王座狂欢
				{
					BaseThroneNewHandler handler = ThroneNewHelper.GetMainPanelShow();
                    // Starts at 10 and may be overwritten through ref; if SetTimeLabelState leaves
                    // it below 60, the next refresh comes after 1 instead of 60.
                    long seconds = 10;

                    if (dayRankBtn!=null)
                    {
	                    dayRankBtn.gameObject.SetActive(ThroneNewHelper.ShowDailyRankBtn(handler));
                    }

					ThroneNewHelper.SetTimeLabelState(stateLabel,timeLabel, handler, ref  seconds);

					if (seconds>=60)
					{
						Tick.AddTimeoutInvoke(SecondsInvoke, 60);
					
					}
					else
					{
						Tick.AddTimeoutInvoke(SecondsInvoke, 1);
					}
					break;
				}
				case TrialPanelEnum.HeroLegend:
				{
					var data = HeroLegendManager.GetCurData();

					if (data!=null)
					{
                        System.DateTime now = TimeManager.GetServerLocalDateTime();
                        double second = (data.timeDef.endTime - now).TotalSeconds;
						stateLabel.text = LangDefined.GetText("结束");
                        SetTimeLabel((long)second);
						
						// The label first gets a clamped 0 hours 0 minutes, then is hidden once
						// the end has passed.
						if (second<=0)
						{
							timeLabel.gameObject.SetActive(false);
						}
						
						if ((second)>=60)
						{
							Tick.AddTimeoutInvoke(SecondsInvoke, 60);
					
						}
						else
						{
							Tick.AddTimeoutInvoke(SecondsInvoke, 1);
						}
					}
					else
					{
						timeLabel.gameObject.SetActive(false);
					}
					break;
				}

				case TrialPanelEnum.OtherWorld: //次世界
				{
					var data = OtherWorldManager.GetNowDef();


					if (data!=null)
					{
						System.DateTime now = TimeManager.GetServerLocalDateTime();
						double second = 0;
						// Before fightStartTime the countdown runs to the start; after it, to
						// fightEndTime. uiIsSgin goes from 0 to 1 during sign-up and from 1 to 2
						// on the first refresh after the start, so DispatchRefresh fires once per
						// cycle.
						if (now > data.fightStartTime)
						{
							second = (data.fightEndTime - TimeManager.GetServerLocalDateTime()).TotalSeconds;
							stateLabel.text = LangDefined.GetText("结束");
							if (OtherWorldManager.uiIsSgin==1)
							{
								OtherWorldManager.DispatchRefresh();
								OtherWorldManager.uiIsSgin = 2;
							}
						}
						else
						{
							second = (data.fightStartTime - TimeManager.GetServerLocalDateTime()).TotalSeconds;
							stateLabel.text = LangDefined.GetText("报名");
							if (OtherWorldManager.uiIsSgin==0)
							{
								OtherWorldManager.uiIsSgin = 1;
							}
						}

						// Negative remaining time is clamped to zero before display.
						if (second<=0)
						{
							second = 0;
						}
						
                        SetTimeLabel((long)second);

						// Under a minute left, the refresh runs every 1 instead of 60, so the
						// switch at zero is seen promptly.
						if ((second)>=60)
						{
							Tick.AddTimeoutInvoke(SecondsInvoke, 60);
					
						}
						else
						{
							Tick.AddTimeoutInvoke(SecondsInvoke, 1);
						}
					}
					else
					{
						timeLabel.gameObject.SetActive(false);
					}
					break;
				}
				default:
				{
					timeLabel.gameObject.SetActive(false);
					break;
				}
			}
		}
		
		private void SetTimeLabel(long seconds)
		{
			// At one day or more the text shows days, hours and minutes: 90061 gives day 1,
			// remainder 3661 gives hour 1, remainder 61 gives minute 1. Leftover seconds are
			// always dropped.
			if (seconds >= 86400)
			{
				//大于24小时 显示天 时分
				long day = seconds / 86400;
				seconds = seconds % 86400;
				long hour = seconds / 3600;
				seconds = seconds % 3600;
				long minute = seconds / 60;
				timeLabel.text = string.Format(LangDefined.GetText("{0}天{1}小时{2}分"), day, hour, minute);
			}
			else
			{
				// Below a day, negative input shows as zero; 3599 seconds shows 0 hours 59
				// minutes.
				if (seconds < 0)
				{
					seconds = 0;
				}
				long hour = seconds / 3600;
				seconds = seconds % 3600;
				long minute = seconds / 60;
				timeLabel.text = string.Format(LangDefined.GetText("{0}小时{1}分"), hour, minute);
			}
		}

		private void SecondsInvoke()
		{
			RefreshTime();
		}

		public override void Awake()
		{
			dayRankBtn = transform.Find("dayRankBtn");
		}
		
		public override void OnDestory()
		{
			Tick.RemoveTimeoutInvoke(SecondsInvoke);
		}

		public override void OnDisable()
		{
			Tick.RemoveTimeoutInvoke(SecondsInvoke);
			_def = null;
			
			if (dayRankBtn!=null)
			{
				// Paired with the subscription in OnEnable, so re-enabling does not add a second
				// click handler.
				UIEventListener.Get(dayRankBtn).onClick -= OnClickDayRank;
			}
		}

		public override void OnEnable()
		{
			SetTime();
			
			if (dayRankBtn!=null)
			{
				UIEventListener.Get(dayRankBtn).onClick += OnClickDayRank;
			}
		}

		private void OnClickDayRank(GameObject go)
		{
			UIManager.ShowModule(HotfixUIModuleName.ThroneNewRankSplitPanel);
		}
		
		public override void Start()
		{
			
		}
	}
}
