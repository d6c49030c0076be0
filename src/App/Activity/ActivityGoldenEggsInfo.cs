/*
 * Builds a view of a golden-eggs activity from its child definitions. Normal-type definitions are
 * collected in defList, and the first final-type one becomes comfortDef. The shared settings are
 * copied from each child in turn until one with a non-zero maxCard has been copied. finalDef
 * resolves the child whose subId equals finalSubId. isGetOver reports whether that child and every
 * normal definition have had their awards fully taken.
 */
using System.Collections.Generic;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    public class ActivityGoldenEggsInfo
    {
        public uint activityId;
        public ActivityInfo activityInfo;
        public List<ActivityGoldenEggsDefinition> defList = new List<ActivityGoldenEggsDefinition>();
        public List<int> cardList = new List<int>();
        public int maxCard;
        public uint texId;
        public uint costId;
        public uint costDiamond;
        public uint refreshDiamond;

        public ActivityGoldenEggsDefinition comfortDef;
        private ActivityGoldenEggsDefinition _finalDef;

        public uint finalSubId;

        public ActivityGoldenEggsInfo(ActivityInfo activityInfo)
        {
            this.activityInfo = activityInfo;
            activityId = activityInfo.id;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityGoldenEggsDefinition def = activityInfo.definition.childList[i] as ActivityGoldenEggsDefinition;

                // Types other than normal and final are neither listed nor kept, but every child
                // still passes through the shared-settings step below.
                switch (def.type)
                {
                    case GoldenEggsType.normal:
                        defList.Add(def);
                        break;
                    case GoldenEggsType.final:
                        if (comfortDef == null)
                        {
                            comfortDef = def;
                        }
                        break;
                }

                // Stops copying once maxCard is non-zero, so a child with maxCard 0 is overwritten
                // by the next child.
                if (maxCard == 0)
                {
                    maxCard = def.maxCard;
                    costId = def.costId;
                    costDiamond = def.costDiamond;
                    refreshDiamond = def.refreshDiamond;
                    texId = def.texId;
                }
            }

        }

        /// <summary>
        /// Returns false as soon as finalDef or any normal definition still has an award left,
        /// according to IsGetAwardOver, and true otherwise, including when there is no finalDef.
        /// comfortDef is not checked.
        /// </summary>
        public bool isGetOver {
            get
            {
                var def = finalDef;
                if ( def != null && !ActivityManager.IsGetAwardOver(activityInfo, def))
                {
                    return false;
                }
                for (int i = 0; i < defList.Count; i++)
                {
                    def = defList[i];
                    if (def != null && !ActivityManager.IsGetAwardOver(activityInfo, def))
                    {
                        return false;
                    }
                }

                return true;
            }
        }


        /// <summary>
        /// Cached, and searched again only when the cache is empty or finalSubId has changed; when
        /// no child matches, the earlier cached definition, or null, is returned.
        /// </summary>
        public ActivityGoldenEggsDefinition finalDef
        {
            get
            {
                if (_finalDef == null || _finalDef.subId != finalSubId)
                {
                    var subDef = activityInfo.definition.childList.Find((p) => { return p.subId == finalSubId; });
                    if (subDef != null)
                    {
                        _finalDef = subDef as ActivityGoldenEggsDefinition;
                    }
                }

                return _finalDef;
            }
        }

        /// <summary>
        /// Clears only the cards and the final choice; the definitions and shared settings stay as
        /// built by the constructor.
        /// </summary>
        public void Reset()
        {
            cardList.Clear();
            finalSubId = 0;
        }
    }
}
