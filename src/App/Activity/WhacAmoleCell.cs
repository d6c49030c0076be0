/*
 * Tracks one mole hole: Appear shows an animal id and restarts the stay timer, and AddStayTime
 * accumulates elapsed time. Miss or Init hide the hole and zero the timer.
 */
using UnityEngine;
using Qingame.Utils;

using Dalnoro.Hotfix;

namespace Dalnoro.App.Activity
{
	public class WhacAmoleCell
	{
		public bool isAppear { get; private set; }

		public float stayTime { get; private set; }

		public int animal { get; private set; }

		public void Init()
		{
			isAppear = false;
			stayTime = 0;
		}

		public void Appear(int animalId)
		{
			isAppear = true;
			stayTime = 0;
			animal = animalId;
		}

		public void AddStayTime(float dateTime)
		{
			stayTime += dateTime;
		}

		public void Miss()
		{
			isAppear = false;
			stayTime = 0;
		}
	}
}
