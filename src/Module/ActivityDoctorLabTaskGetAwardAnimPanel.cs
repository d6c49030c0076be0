/*
 * Plays reward fly animations from a start position passed to Init, using a fixed set of animation
 * objects built from the children of Items. Each Init plays one animation toward the End marker
 * and queues it. Each finished animation removes one queue entry, and the module hides itself when
 * the queue empties. When every animation is busy, the oldest queued one is restarted.
 */
using Qingame;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	class ActivityDoctorLabTaskGetAwardAnimPanel : Dalnoro.Hotfix.IGameHotFixPanelInterface
	{
		List<ActivityDoctorLabTaskGetAwardAnim> anims = new List<ActivityDoctorLabTaskGetAwardAnim>();
		Vector3 end;
		Queue<ActivityDoctorLabTaskGetAwardAnim> queue = new Queue<ActivityDoctorLabTaskGetAwardAnim>();

		public override void Awake()
		{
			transform.GetComponent<BaseAdaptiveMaskPanel>().maskEnabled = false;
			Transform trans = transform.Find("Items");
			for (int i = 0; i < trans.childCount; i++)
			{
				var item = trans.GetChild(i).AddComponent<HotfixItem>();
				item.hotfixName = nameof(ActivityDoctorLabTaskGetAwardAnim);
				item.InitAwake();
				var anim = item.panel as ActivityDoctorLabTaskGetAwardAnim;
				anims.Add(anim);
				anim.gameObject.SetActive(false);
			}
			end = transform.Find("End").position;
			// End is kept in this panel's local space and passed to each animation as its target.
			end = transform.InverseTransformPoint(end);
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			if(obj == null)
            {
				// A null argument becomes zero, which the animation treats as its fixed default
				// start point.
				obj = Vector3.zero;
            }
			Vector3 start = (Vector3)obj;
			PlayAnim(start);
		}

		public override void OnClose(GameObject button = null)
		{
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			for (int i = 0; i < anims.Count; i++)
			{
				anims[i].gameObject.SetActive(false);
			}
			queue.Clear();
		}

		public override void OnEnable()
		{
		}

		public override void Start()
		{
		}

		void PlayAnim(Vector3 start)
		{
			var unuse = GetUnuseAnim();
			if (unuse != null)
			{
				unuse.Init(start, end);
				unuse.Play();
				// Removing first avoids a double subscription on a reused animation.
				unuse.OnFinish -= OnFinish;
				unuse.OnFinish += OnFinish;
				queue.Enqueue(unuse);
			}
		}

		void OnFinish(ActivityDoctorLabTaskGetAwardAnim anim)
		{
			// One entry is removed per finish, whichever animation finished, so the queue length
			// counts how many are still running.
			queue.Dequeue();
			if(queue.Count == 0)
            {
				UIManager.HideModule(nameof(ActivityDoctorLabTaskGetAwardAnimPanel));
			}
		}

		ActivityDoctorLabTaskGetAwardAnim GetUnuseAnim()
		{
			for (int i = 0; i < anims.Count; i++)
			{
				if (!anims[i].gameObject.activeInHierarchy)
				{
					return anims[i];
				}
			}
			// When all animations are active, the oldest queued one is taken and restarted;
			// PlayAnim enqueues it again, so the count stays the same.
			return queue.Dequeue();
		}
	}
}
