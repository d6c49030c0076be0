/*
 * Notify handler for the DownTheThrone function. It re-notifies whenever ThreeThroneNewPanel is
 * entered and, when the function is closed at Init, on the first level-up that opens it. GetCount
 * is 1 while the split-server fight end time has not passed, the function is open, the server
 * start check passes and the stored GetThreeThrone timestamp is earlier than today's start.
 */
using System;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.App.Notify
{
	internal class ThreeThroneNotifyHander : BaseNotifyHandle
	{
		public ThreeThroneNotifyHander(Int32 type)
			: base(type)
		{ }

		public override void Init()
		{
			base.Init();
			ThreeThroneNewPanel.EnterThisPanel += OnEnterPanel;
			if (!LevelOpenVerify.IsOpen(FuncFixedId.DownTheThrone, false))
			{
				UserManager.OnLevelUpgrade += OnLevelUpgrade;
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			ThreeThroneNewPanel.EnterThisPanel -= OnEnterPanel;
			UserManager.OnLevelUpgrade -= OnLevelUpgrade;
		}

		public void OnEnterPanel()
		{
			DispatchNotify();
		}

		private void OnLevelUpgrade(UInt32 arg1, UInt32 arg2)
		{
			if(LevelOpenVerify.IsOpen(FuncFixedId.DownTheThrone, false))
			{
				UserManager.OnLevelUpgrade -= OnLevelUpgrade;
				DispatchNotify();
			}
		}

		public override Int32 GetCount()
		{
			if(TimeManager.GetServerLocalDateTime() <= ThroneNewManager.SplitServerManager._fightEndTime &&
				LevelOpenVerify.IsOpen(FuncFixedId.DownTheThrone, false) && ThroneNewManager.SplitServerManager.VerifyServerStartTime(false) &&
				TimeManager.serverLocalTodayStart.ToTimestamp() > HotfixPlayerPrefsUtil.GetThreeThrone())
			{
				return 1;
			}
			return 0;
		}
	}
}
