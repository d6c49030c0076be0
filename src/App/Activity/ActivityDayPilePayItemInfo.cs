/*
 * Holds one pay-pile entry's definition, a last-item flag and a click callback.
 */
using System;
using UnityEngine;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
	public class ActivityDayPilePayItemInfo
	{
		public ActivityDayPilePayDefinition definion;

		public bool islast;

		public Action<GameObject> clickCallback;
	}
}
