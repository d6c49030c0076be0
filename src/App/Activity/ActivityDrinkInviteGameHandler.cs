/*
 * Runs a timed balancing mini-game: Init sets the drink region and score cap, Start resets state
 * and registers OnFrame with Tick, and End unregisters it and fires OnEndAction. Each frame
 * advances time, reloads the rule's stage values when a stage boundary passes, sways the angle and
 * spawns drinks at the rule's interval. It also adds a time score once per whole second. Hold
 * pushes the sway speed left or right, and Drink uses up a pending drink when the point lies in
 * the region. The game ends on timeout or when the angle reaches the configured limit on either
 * side.
 */
using System;
using UnityEngine;
using Qingame.Utils;

using Dalnoro.Hotfix;

namespace Dalnoro.App.Activity
{
	public class ActivityDrinkInviteGameHandler
	{
		public ActivityDrinkInviteGameRule rule;
		public Action OnEndAction;
		public Action OnDrinkAppear;
		public Action OnScoreChange;

		/// <summary>
		/// _drinkRegionPoint is the region centre and _drinkRegionRange holds half the width and
		/// height, so Drink tests an axis-aligned box around that centre.
		/// </summary>
		private Vector2 _drinkRegionPoint;
		private Vector2 _drinkRegionRange;
		/// <summary>
		/// Score cap; a value of zero or less leaves the total uncapped, as the checks in Drink and
		/// OnFrame show.
		/// </summary>
		private int _maxScore;

		/// <summary>
		/// 游戏中
		/// </summary>
		public bool isPlaying { get; private set; }
		/// <summary>
		/// 持续时间
		/// </summary>
		public float time { get; private set; }
		/// <summary>
		/// 喝酒数
		/// </summary>
		public int drunkCount { get; private set; }
		/// <summary>
		/// 灌酒得分
		/// </summary>
		public int drunkScore { get; private set; }
		/// <summary>
		/// 总得分
		/// </summary>
		public int score { get; private set; }

		/// <summary>
		/// 上次产生酒杯时间
		/// </summary>
		public float lastDrinkAppearTime { get; private set; }

		/// <summary>
		/// 当前酒杯数
		/// </summary>
		public int curDrinkCount { get; private set; }

		/// <summary>
		/// 当前摇晃速度
		/// </summary>
		public float curSpeed { get; private set; }

		/// <summary>
		/// 已摇晃角度
		/// </summary>
		public float angle { get; private set; }

		/// <summary>
		/// Example: weiget 200 and height 100 give half-extents (100, 50). Tick registration is not
		/// touched here, only in Start and End.
		/// </summary>
		public void Init(Vector2 drinkRegionPoint, float weiget, float height, int max)
		{
			_maxScore = max;
			isPlaying = false;
			_drinkRegionPoint = drinkRegionPoint;
			_drinkRegionRange = new Vector2(weiget / 2, height / 2);
			Reset();
		}

		/// <summary>
		/// Counters and rule are reset before OnFrame is registered; from then on Tick drives the
		/// game until End.
		/// </summary>
		public void Start()
		{
			isPlaying = true;
			Reset();
			Tick.AddFrameInvoke(OnFrame);
		}

		/// <summary>
		/// OnFrame calls this itself on timeout or when the angle limit is hit, so listeners see
		/// OnEndAction after the frame callback is removed.
		/// </summary>
		public void End()
		{
			isPlaying = false;
			Tick.RemoveFrameInvoke(OnFrame);
			DispatchEndGame();
		}

		/// <summary>
		/// The rule is created only when none is assigned, so a preset rule is kept; Set(0) reloads
		/// the stage-0 values.
		/// </summary>
		private void Reset()
		{
			if (rule == null)
			{
				rule = new ActivityDrinkInviteGameRule();
			}
			rule.Set(0);
			time = 0;
			drunkCount = 0;
			drunkScore = 0;
			score = 0;
			lastDrinkAppearTime = 0;
			curDrinkCount = 0;
			curSpeed = 0;
			angle = 0;
		}

		/// <summary>
		/// Each call adds one impulse of rule.holdSpeed, positive for left and negative for right,
		/// on top of the current speed.
		/// </summary>
		public void Hold(bool isLeft)
		{
			if (!isPlaying)
				return;

			float s = isLeft ? rule.holdSpeed : -rule.holdSpeed;

			curSpeed += s;
		}

		/// <summary>
		/// Returns true only when playing, the point lies within the half-extents (edges included)
		/// and a drink is pending. Example: centre (0,0) and half-extents (100,50) accept (100,-50)
		/// but reject (101,0). A hit adds drinkScore to both drunkScore and score, caps score when
		/// _maxScore is positive, and fires OnScoreChange.
		/// </summary>
		public bool Drink(Vector2 drinkPoint)
		{
			if (!isPlaying)
				return false;

			Vector2 delta = drinkPoint - _drinkRegionPoint;
			if (delta.x < -_drinkRegionRange.x || delta.x > _drinkRegionRange.x || delta.y < -_drinkRegionRange.y || delta.y > _drinkRegionRange.y)
			{
				return false;
			}

			if (curDrinkCount > 0)
			{
				drunkCount += 1;
				drunkScore += rule.drinkScore;
				score += rule.drinkScore;
				if (score > _maxScore && _maxScore > 0)
				{
					score = _maxScore;
				}
				curDrinkCount -= 1;
				DispatchScoreChange();
				return true;
			}

			return false;
		}

		/// <summary>
		/// UI报没有酒了
		/// </summary>
		public void DrinkMiss()
        {
			if (!isPlaying)
				return;

			// Drops one pending drink without scoring; the count does not go below zero.
			if (curDrinkCount > 0)
            {
				curDrinkCount -= 1;
            }
        }

		/// <summary>
		/// The timeout check comes first, then the stage refresh, then the sway update and its
		/// limit check. On the frame the game ends, no drink or time score is added.
		/// </summary>
		private void OnFrame()
		{
			// 加时间
			time += UnityEngine.Time.deltaTime;

			if (time >= HotProjectDefined.drinkInviteTime)//超过游戏时间，结束
			{
				End();
				return;
			}

			// nextTimeStage is int.MaxValue in the last stage, so refreshes stop there; Set
			// receives whole elapsed seconds.
			if (time >= rule.nextTimeStage)
			{
				rule.Set((int)time);
			}

			// 更新摇晃角度
			if (angle == 0 && curSpeed == 0)
			{
				// When fully at rest, a random direction is chosen: Range(0, 2) returns 0 or 1,
				// and 1 gives a positive kick.
				curSpeed = (UnityEngine.Random.Range(0, 2) > 0 ? rule.rockAcc : -rule.rockAcc) * UnityEngine.Time.deltaTime;
			}
			else if (angle != 0)
			{
				// Speed grows in the direction the angle already leans, so the tilt keeps
				// increasing unless Hold counters it.
				curSpeed += angle > 0 ? rule.rockAcc * UnityEngine.Time.deltaTime : -rule.rockAcc * UnityEngine.Time.deltaTime;
			}
			angle += curSpeed * UnityEngine.Time.deltaTime;
			if (angle >= HotProjectDefined.drinkInviteDrinkAngle || angle <= -HotProjectDefined.drinkInviteDrinkAngle)
			{
				End();
				return;
			}

			// lastDrinkAppearTime starts at 0, so the first drink appears once time reaches
			// drinkIntervial. Each later drink is measured from the previous one.
			if (time - lastDrinkAppearTime >= rule.drinkIntervial)
			{
				lastDrinkAppearTime = time;
				curDrinkCount += 1;
				DispatchDrinkAppear();
			}

			// True on the frame that crosses a whole second. Example: time moving from 1.98 to
			// 2.01 gives 2 - 1 = 1, so timeScore is added once.
			if ((int)time - (int)(time - UnityEngine.Time.deltaTime) > 0)
			{
				score += rule.timeScore;
				if (score > _maxScore && _maxScore > 0)
				{
					score = _maxScore;
				}
				DispatchScoreChange();
			}
		}

		/// <summary>
		/// Stages are scanned from the top, and the first stage value below drunkCount picks the
		/// dialog at the same index, with index 0 as the fallback. Example: stages {0, 3, 6} with
		/// drunkCount 4 pick index 1, and drunkCount 0 falls back to index 0.
		/// </summary>
		public string GetDialog(bool isFinish)
		{
			if (isFinish)
			{
				return HotProjectDefined.drinkInviteFinishDialog;
			}
			if (HotProjectDefined.drinkInviteDialogStage.Length > 0)
			{
				for (int i = HotProjectDefined.drinkInviteDialogStage.Length - 1; i >= 0; i--)
				{
					if (drunkCount > HotProjectDefined.drinkInviteDialogStage[i])
					{
						return HotProjectDefined.drinkInviteDialog[i];
					}
				}
				return HotProjectDefined.drinkInviteDialog[0];
			}
			return string.Empty;
		}

		/// <summary>
		/// Each Dispatch helper invokes its callback only when one is assigned.
		/// </summary>
		private void DispatchEndGame()
		{
			if (null != OnEndAction)
			{
				OnEndAction();
			}
		}

		private void DispatchDrinkAppear()
		{
			if (null != OnDrinkAppear)
			{
				OnDrinkAppear();
			}
		}

		private void DispatchScoreChange()
		{
			if (null != OnScoreChange)
			{
				OnScoreChange();
			}
		}
	}
}
