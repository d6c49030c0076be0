/*
 * Moves its own transform along a quadratic Bezier curve from the parent's origin to a target
 * point, advancing by Time.deltaTime in a late-frame Tick callback that is registered while the
 * object is enabled. Init must run before PlayAnim: it resets the timer, copies the duration from
 * the Curve tween and derives the control point from that tween's animation curve. PlayAnim only
 * sets the flag that OnUpdate checks. Progress is remapped through the Ease tween's curve before
 * the point is computed.
 */
using System;

using UnityEngine;

using Dalnoro.App.Loader;

using Dalnoro.App.UI;

using Dalnoro.App.Util;

using Dalnoro.Enums;

using Dalnoro.Hotfix;

using Qingame.Utils;

using Debugger = Qingame.Utils.Debugger;

namespace Dalnoro.Module
{
	public class NewItemGetBezierAnim : IGameHotFixItemInterface
	{
		public Action OnFinish;

		private TweenPosition curveTween;
		
		private AnimationCurve curve;
		
		private AnimationCurve ease;

		private Vector3 start;

		private Vector3 end;

		private Vector3 ctl;

		private bool starting;

		private bool isEnd;

		/// <summary>
		/// Copied from the Curve tween in Init; callers use it as their wait time.
		/// </summary>
		public float duration; // 动画时长

		private float curTime;

		#region 生命周期

		public override void Awake()
		{
			curveTween = transform.Find("Curve").GetComponent<TweenPosition>();
			curve = curveTween.animationCurve;
			ease = transform.Find("Ease").GetComponent<TweenPosition>().animationCurve;
		}

		public void Init(Vector3 end)
		{
			starting = false;
			isEnd = false;
			curTime = 0;
			duration = curveTween.duration;
			start = Vector3.zero;
			this.end = end;
			ctl = GetCtlPos();
		}

		public override void OnDisable()
		{
			// Returning to the origin matches the start point that Init uses.
			transform.localPosition = Vector3.zero;
			starting = false;
			Tick.RemoveFrameLateInvoke(OnUpdate);
		}

		public override void OnEnable()
		{
			Tick.AddFrameLateInvoke(OnUpdate);
		}

		private void OnUpdate()
		{
			if (starting)
			{
				curTime += Time.deltaTime;
				// Clamping makes the last frame evaluate at normalized time 1. OnFinish fires
				// exactly once, because both flags are cleared before it runs.
				if (curTime >= duration)
				{
					isEnd = true;
					curTime = duration;
				}
				float time = curTime / duration;
				// The Ease curve turns linear progress into the curve parameter, so the speed
				// along the path follows that curve.
				time = ease.Evaluate(time);
				Vector3 toPosition = BezierUtil.CalculateQuadraticPoint(time, start, ctl, end);
				transform.localPosition = toPosition;
				if (isEnd)
				{
					isEnd = false;
					starting = false;
					OnFinish?.Invoke();
				}
			}
		}

		
		
		//开始播放动画
		public void PlayAnim()
		{
			starting = true;
		}

		//得到控制点
		private Vector3 GetCtlPos()
		{
			var dir = end - start;
			// The second key of the Curve tween's curve controls the bend. Its time places a point
			// along the start-to-end line, and its value sets a sideways offset as a fraction of
			// the distance, with the sign choosing the side. Example: end (100,0,0), key time 0.5
			// and value 0.3 give pos (50,0,0). The offset (30,0,0) is turned +90 degrees about Z
			// to (0,30,0), so the control point is (50,30,0). The curve needs at least two keys.
			var offset0 = dir * curve.keys[1].time;
			var pos = start + offset0;
			//这里私有字段没有公开接口
			var pos_offset = (float)ClassPrivateTool.GetPrivateField(curve.keys[1], "m_Value");
			var offset1 = dir * Mathf.Abs(pos_offset);
			return RotateRound(pos + offset1, pos, Vector3.forward, pos_offset >= 0 ? 90 : -90);
		}

		//求点绕中心旋转后新的点
		private Vector3 RotateRound(Vector3 position, Vector3 center, Vector3 axis, float angle)
		{
			Vector3 point = Quaternion.AngleAxis(angle, axis) * (position - center);
			return center + point;
		}

		public override void Start()
		{
           
		}

		public override void OnDestory()
		{
			Tick.RemoveFrameLateInvoke(OnUpdate);
		}

		#endregion

		
	}
}
