/*
 * Computes an opponent's fight power from its mirror data, returning 0 when there is no mirror
 * info or the hero list is empty.
 */
using Qingame.Collections;
using Dalnoro.App;
using Dalnoro.App.Property;
using wxb;


namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroPathOpponentInfo))]
	internal class HotHeroPathOpponentInfo
	{
		[ReplaceFunction]
		private static long GetFightPower( HeroPathOpponentInfo info)
		{
            if (info.mirrorInfo != null)
            {
                long totalPower;
                // A nonzero MirrorAllFight on the first hero is taken as the whole total; a
                // missing key, an empty list or a zero value falls through to summing per hero.
                if (info.mirrorInfo.heroList.Count > 0 && ((BaseGameHotFixInfoExtend)info.mirrorInfo.heroList[0]).passHotData.ContainsKey("MirrorAllFight"))
                {
                    long mirrorAllFight = StringExtend.ToLong(((BaseGameHotFixInfoExtend)info.mirrorInfo.heroList[0]).passHotData["MirrorAllFight"]);
                    if (mirrorAllFight != 0L)
                    {
                        return mirrorAllFight;
                    }
                }
                totalPower = 0L;
                for (int i = 0; i < info.mirrorInfo.heroList.Count; i++)
                {
                    HeroPathHeroInfo heroPathHeroInfo = info.mirrorInfo.heroList[i];
                    // Heroes with a parsed "data" attribute table, filled by HotHeroPathHeroInfo,
                    // are rated from it at the hero's level; the others use their stored
                    // fightPower. E.g. one hero rated at 800 plus one stored at 1200 gives 2000.
                    if (((BaseGameHotFixInfoExtend)heroPathHeroInfo).emptyHotObject != null && ((BaseGameHotFixInfoExtend)heroPathHeroInfo).emptyHotObject.ContainsKey("data"))
                    {
                        DoubleTable doubleTable = ((BaseGameHotFixInfoExtend)heroPathHeroInfo).emptyHotObject["data"] as DoubleTable;
                        totalPower += UnitCalculateUtil.GetFightPower(doubleTable, ((UnitInfo)heroPathHeroInfo.info).level);
                    }
                    else
                    {
                        totalPower += info.mirrorInfo.heroList[i].fightPower;
                    }
                }
                return totalPower;
            }
            return 0L;
		}
	}
}
