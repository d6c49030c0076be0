/*
 * Plays one reward fly effect. A splash plays at the start point, a tweened particle flies to the
 * end point, and a second splash plays at the end. It then reports to OnFinish and hides itself.
 * Init sets the path and resets the particles and any running sequence, and Play then starts the
 * coroutine. The panel in this module keeps several of these and listens on OnFinish.
 */
using Qingame;
using Qingame.Utils;
using System;
using System.Collections;
using UnityEngine;

namespace Dalnoro.Module
{
	class ActivityDoctorLabTaskGetAwardAnim : Dalnoro.Hotfix.IGameHotFixItemInterface
	{
		public Action<ActivityDoctorLabTaskGetAwardAnim> OnFinish;

		Vector3 from;
		Vector3 to;

		TweenPosition secondTween;
		ParticleSystem secondParticle;
		ParticleSystem splashParticle;

		Coroutine coroutine;
		WaitForSeconds interval;

		public override void Awake()
		{
			secondTween = transform.Find("SecondTween").GetComponent<TweenPosition>();
			secondParticle = transform.Find("SecondTween/Effect01").GetComponentInChildren<ParticleSystem>();
			splashParticle = transform.Find("Splash").GetComponentInChildren<ParticleSystem>();
			// Cached once and reused for the short first pause.
			interval = new WaitForSeconds(0.15f);
		}


		public void Init(Vector3 start, Vector3 end)
		{
			// A zero start means no source point was given, so a fixed local point is used;
			// otherwise the world position is converted into this object's local space.
			if (start == Vector3.zero)
			{
				start = new Vector3(-202f, -35f, 0);
			}
			else
			{
				start = transform.InverseTransformPoint(start);
			}
			from = start;
			to = end;
			gameObject.SetActive(true);
			secondTween.gameObject.SetActive(false);
			splashParticle.Stop();
			secondParticle.Stop();

			// Stops a sequence still running, so a reused instance restarts from the beginning.
			if (coroutine != null)
			{
				Tick.StopCoroutineInvoke(coroutine);
				coroutine = null;
			}
		}

		public void Play()
		{
			coroutine = Tick.StartCoroutineInvoke(AnimCoroutine());
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			gameObject.SetActive(false);
			if (coroutine != null)
			{
				Tick.StopCoroutineInvoke(coroutine);
				coroutine = null;
			}
			// Clears all listeners, which is why the panel subscribes again each time it plays an
			// instance.
			OnFinish = null;
		}

		public override void OnEnable()
		{
		}

		public override void Start()
		{
		}

		IEnumerator AnimCoroutine()
		{
			// Waits one frame. Then come the splash at from, a 0.15 s pause, the flight lasting
			// the tween's duration, and a 0.3 s splash at to.
			yield return null;
			PlaySplash();
			yield return interval;
			splashParticle.Stop();
			PlayEffectTween();
			yield return new WaitForSeconds(secondTween.duration);
			secondParticle.Stop();
			secondTween.gameObject.SetActive(false);
			PlaySplash2();
			yield return new WaitForSeconds(0.3f);
			splashParticle.Stop();
			OnFinish?.Invoke(this);
			this.gameObject.SetActive(false);
		}
		void PlayEffectTween()
		{
			secondTween.gameObject.SetActive(true);
			secondTween.from = from;
			secondTween.to = to;
			secondTween.ResetToBeginning();
			secondTween.PlayForward();
			secondParticle.Play();
		}
		void PlaySplash()
		{
			splashParticle.transform.localPosition = from;
			splashParticle.Play();
		}
		void PlaySplash2()
		{
			splashParticle.transform.localPosition = to;
			splashParticle.Play();
		}
	}

}
