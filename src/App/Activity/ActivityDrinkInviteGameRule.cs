/*
 * Picks the mini-game's per-stage tuning from configured arrays: Set maps whole elapsed seconds to
 * a stage index and copies that index's entry from each parameter array. The game handler calls
 * Set(0) on reset and again whenever time passes nextTimeStage.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Activity
{
	/// <summary>
	/// 灌酒游戏规则
	/// </summary>
	public class ActivityDrinkInviteGameRule
	{
		/// <summary>
		/// 时间阶段
		/// </summary>
		public int timeStage { get; private set; }

		/// <summary>
		/// 下一个时间阶段
		/// </summary>
		public int nextTimeStage { get; private set; }

		/// <summary>
		/// 小人晃动加速度大小
		/// </summary>
		public float rockAcc { get; private set; }

		/// <summary>
		/// 单击按钮增加的速度
		/// </summary>
		public float holdSpeed { get; private set; }

		/// <summary>
		/// 每0.1秒酒杯飘进频率
		/// </summary>
		public float drinkSpeed { get; private set; }

		/// <summary>
		/// 每秒酒杯飘进频率
		/// </summary>
		public float drinkIntervial { get; private set; }

		/// <summary>
		/// 灌一杯得分
		/// </summary>
		public int drinkScore { get; private set; }

		/// <summary>
		/// 每秒不喝酒得分
		/// </summary>
		public int timeScore { get; private set; }

		/// <summary>
		/// Boundaries are scanned from the last, so the chosen index is the highest whose start is
		/// at or below time. Example: stages {0, 10, 20} and time 15 give index 1, timeStage 10 and
		/// nextTimeStage 20. If no boundary qualifies, the last stage is used.
		/// </summary>
		public void Set(int time)
		{
			if (time < 0)
			{
				time = 0;
			}

			int s = -1;
			for (int i = HotProjectDefined.drinkInviteStage.Length - 1; i >= 0; i--)
			{
				if (HotProjectDefined.drinkInviteStage[i] <= time)
				{
					s = i;
					break;
				}
			}
			if (s == -1)
			{
				s = HotProjectDefined.drinkInviteStage.Length - 1;
			}

			timeStage = HotProjectDefined.drinkInviteStage[s];
			// The last stage has no successor, so int.MaxValue stops further refreshes.
			nextTimeStage = s >= HotProjectDefined.drinkInviteStage.Length - 1 ? int.MaxValue : HotProjectDefined.drinkInviteStage[s + 1];

			int count = HotProjectDefined.drinkInviteRockAcc.Length;
			// A parameter array may be shorter than the stage list; an index past its end reuses
			// its last entry. Example: three stages with two rockAcc values give stage 2 the
			// second value.
			rockAcc = s < count ? HotProjectDefined.drinkInviteRockAcc[s] : HotProjectDefined.drinkInviteRockAcc[count - 1];

			count = HotProjectDefined.drinkInviteHoldSpeed.Length;
			holdSpeed = s < count ? HotProjectDefined.drinkInviteHoldSpeed[s] : HotProjectDefined.drinkInviteHoldSpeed[count - 1];

			count = HotProjectDefined.drinkInviteDrinkSpeed.Length;
			drinkSpeed = s < count ? HotProjectDefined.drinkInviteDrinkSpeed[s] : HotProjectDefined.drinkInviteDrinkSpeed[count - 1];

			count = HotProjectDefined.drinkInviteDrinkInterival.Length;
			drinkIntervial = s < count ? HotProjectDefined.drinkInviteDrinkInterival[s] : HotProjectDefined.drinkInviteDrinkInterival[count - 1];

			count = HotProjectDefined.drinkInviteDrinkScore.Length;
			drinkScore = s < count ? HotProjectDefined.drinkInviteDrinkScore[s] : HotProjectDefined.drinkInviteDrinkScore[count - 1];

			count = HotProjectDefined.drinkInviteTimeScore.Length;
			timeScore = s < count ? HotProjectDefined.drinkInviteTimeScore[s] : HotProjectDefined.drinkInviteTimeScore[count - 1];
		}
	}
}
