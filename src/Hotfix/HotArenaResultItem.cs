/*
 * After the wrapped Init fills a battle result row, hides the score, the score change and their
 * label when the record's score is negative. The ranking score block is shown only when
 * passHotData carries ImmortalSelfScore.
 */
using Qingame;
using Qingame.Sproto;
using UnityEngine;
using wxb;

using Dalnoro.App.Arena;
using Dalnoro.Defined;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.App.Util;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(ArenaResultItem))]
	public class HotArenaResultItem
	{
		static wxb.Hotfix __Hotfix_Init;

		[ReplaceFunction]
		public static void Init(ArenaResultItem source, ArenaRecordInfo info)
		{
			__Hotfix_Init.Invoke(source, info);
			var scoreLabel = source.GetPrivateField("_scoreLabel") as UILabel;
			var scoreOffsetLabel = source.GetPrivateField("_scoreOffsetLabel") as UILabel;
			// A score of 0 still shows; only negative values hide the three labels.
			scoreLabel.gameObject.SetActive(info.score >= 0);
			scoreOffsetLabel.gameObject.SetActive(info.score >= 0);
			source.transform.Find("Label").GetComponent<UILabel>().gameObject.SetActive(info.score >= 0);
			//排位积分
			var immortalScoreTrans = source.transform.Find("ImmortalScore");
			// Rows without an ImmortalScore child skip this block entirely.
			if (immortalScoreTrans != null)
			{
				// When ImmortalSelfScore is present, ImmortalCampScore is expected alongside it,
				// since it is read without a key check.
				if (info.passHotData.ContainsKey("ImmortalSelfScore"))
				{
					immortalScoreTrans.gameObject.SetActive(true);
					source.transform.Find("ImmortalScore/CampScoreLabel").GetComponent<UILabel>().text = info.passHotData["ImmortalCampScore"];
					source.transform.Find("ImmortalScore/playerScoreLabel").GetComponent<UILabel>().text = info.passHotData["ImmortalSelfScore"];
				}
				else
				{
					immortalScoreTrans.gameObject.SetActive(false);
				}
			}
		}
	}
}
