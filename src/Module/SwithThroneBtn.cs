/*
 * Caches the button's own GameObject and its three child labels (Label, timeLabel1, timeLabel2) in
 * Awake so other code can set its text; the other lifecycle hooks do nothing.
 */
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	public class SwithThroneBtn : IGameHotFixItemInterface
	{
		public UILabel btnName;
		public UILabel timeLabel1;
		public UILabel timeLabel2;

		public GameObject btnGameObject;

		public override void Awake()
		{
			btnGameObject = this.gameObject;
			// Transform.Find returns null for a missing child, and GetComponent on that would
			// throw, so the prefab must contain all three children.
			btnName = transform.Find("Label").GetComponent<UILabel>();
			timeLabel1 = transform.Find("timeLabel1").GetComponent<UILabel>();
			timeLabel2 = transform.Find("timeLabel2").GetComponent<UILabel>();
		}
		
		public override void OnDestory()
		{
		}
		public override void OnDisable()
		{
		}

		public override void OnEnable()
		{
		}

		public override void Start()
		{
		}
	}
}
