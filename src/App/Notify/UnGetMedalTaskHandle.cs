/*
 * Reports 1 when QuestManager says an award can be collected for the Medal show type. Init
 * subscribes to four quest events: task complete, task not complete, quest awards back and
 * liveness prize get. Each of these only raises a notify so listeners recount. Destroy removes the
 * four subscriptions, while Reset leaves them in place.
 */
using Dalnoro.App.Quest;
using Dalnoro.Defined;
using Dalnoro.Enums;
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Notify
{
	public class UnGetMedalTaskHandle : BaseNotifyHandle
	{
		public UnGetMedalTaskHandle(Int32 type)
			: base(type)
		{ }

		public override void Destroy()
		{
			base.Destroy();
			QuestManager.OnTaskComplete -= QuestManager_OnTaskComplete;
			QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
			QuestManager.OnTaskNoComplete -= QuestManager_OnTaskNoComplete;
			QuestManager.OnLivenessPrizeGet -= QuestManager_OnLivenessPrizeGet;
		}

		public override void Reset()
		{
			base.Reset();
		}

		public override void Init()
		{
			// Removing before adding leaves one subscription per event even if Init runs more than
			// once.
			QuestManager.OnTaskComplete -= QuestManager_OnTaskComplete;
			QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
			QuestManager.OnTaskNoComplete -= QuestManager_OnTaskNoComplete;
			QuestManager.OnLivenessPrizeGet -= QuestManager_OnLivenessPrizeGet;

			QuestManager.OnTaskComplete += QuestManager_OnTaskComplete;
			QuestManager.OnQuestAwardBack += QuestManager_OnQuestAwardBack;
			QuestManager.OnTaskNoComplete += QuestManager_OnTaskNoComplete;
			QuestManager.OnLivenessPrizeGet += QuestManager_OnLivenessPrizeGet;
		}

		private void QuestManager_OnLivenessPrizeGet(AchieveLivenessPrizeDefinition obj)
		{
			DispatchNotify();
		}

		private void QuestManager_OnTaskNoComplete(QuestInfo obj)
		{
			DispatchNotify();
		}

		private void QuestManager_OnQuestAwardBack(List<QuestInfo> obj)
		{
			DispatchNotify();
		}

		private void QuestManager_OnTaskComplete(QuestInfo obj)
		{
			DispatchNotify();
		}

		public override Int32 GetCount()
		{
			// The hotfix Medal value is cast to AchieveShowType to select which award group
			// QuestManager checks.
			if(!QuestManager.IsCanGetAward((AchieveShowType)HotfixAchieveShowType.Medal))
			{
				return 0;
			}
			return 1;
		}
	}
}
