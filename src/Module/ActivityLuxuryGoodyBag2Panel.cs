/*
 * Declares a second panel type that adds no members of its own and reuses all the luxury goody bag
 * panel behaviour it inherits.
 */
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Dalnoro.Enums;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
	public class ActivityLuxuryGoodyBag2Panel : ActivityLuxuryGoodyBagPanel
	{
    
	}
}
