/*
 * Before the original Replay runs, raises every renderer under the effect, inactive ones included,
 * from a negative sorting order to 1. For example, an order of -3 becomes 1, while 0 and above
 * stay unchanged.
 */
using wxb;
using Dalnoro.App.Effect;
using UnityEngine;


namespace Dalnoro.Hotfix
{
	[ReplaceType(typeof(BaseFightEffect))]
	[AutoInitAndRelease]
	class HotBaseFightEffect 
	{
		static wxb.Hotfix __Hotfix_Replay;

		/// <summary>
		/// 增加wave之类特效图层
		/// </summary>
		/// <param name="effect"></param>
		[ReplaceFunction]
		public static void Replay(BaseFightEffect effect)
		{
			try
			{
				Renderer[] render = effect.transform.GetComponentsInChildren<Renderer>(true);
				if (render != null)
				{
					for (int i = 0; i < render.Length; i++)
					{
						if (render[i].sortingOrder < 0)
						{
							render[i].sortingOrder = 1;
						}
					}
				}
			}
			catch { }
			// Errors while adjusting renderers are swallowed, so the original Replay always runs.
			__Hotfix_Replay.Invoke(effect);
		}
	}


}
