/*
 * Fills up to three resource rows with a store building's item limits and, in upgrade preview,
 * each limit's gain at the target level. Awake binds the rows to resouce1 to resouce3, and Init
 * refreshes them; the enable and disable hooks do nothing.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.UI;


namespace Dalnoro.Module
{
    class TaixuMirageStoreGroup : IGameHotFixItemInterface
    {

        ShowResouceGroup[] showResouceLabels;
        public override void Awake()
        {
            showResouceLabels = new ShowResouceGroup[3];
            showResouceLabels[0] = new ShowResouceGroup(transform.Find("resouce1"));
            showResouceLabels[1] = new ShowResouceGroup(transform.Find("resouce2"));
            showResouceLabels[2] = new ShowResouceGroup(transform.Find("resouce3"));
        }
        public void Init(object obj = null)
        {

        }

        public void Init(TaixuMirageBuildInfo info, TaixuMirageBuildDefinition def, TaixuMirageBuildLvDefinition leveldef, int upgradelevel = 0)
        {
            uint[] awardIds = leveldef.param1.ToUintArray(',');
            uint[] upLimits=leveldef.param2.ToUintArray(',');
            // The target level is the current level plus upgradelevel. colIds stays null when that
            // level has no definition, and it is read only when that level exists.
            TaixuMirageBuildLvDefinition listdef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(def.id, info.level + (uint)upgradelevel);
            uint[] colIds = listdef != null ? listdef.param2.ToUintArray(',') : null;
            for (int i = 0; i < showResouceLabels.Length; i++)
            {
                // param1 sets how many rows are shown, and param2 is read at the same index, so
                // param2 needs at least as many entries as param1 or the indexing throws.
                if (i < awardIds.Length)
                {
                    string awardName = ItemDefined.GetInstance().GetItemName(awardIds[i]);
                    showResouceLabels[i].transform.gameObject.SetActive(true);
                    string outPutName2 = string.Format(LangDefined.GetText("{0}:{1}"), awardName, upLimits[i]);
                    string outPutNameEx2 = null;
                    if (listdef != null && upgradelevel != 0)
                    {
                        // The gain is the target param2 entry minus the current one at the same
                        // index; for example, 300 and 200 show "+100".
                        outPutNameEx2 = string.Format(LangDefined.GetText("+{0}"), (colIds[i] - upLimits[i]));
                    }
                    showResouceLabels[i].SetIcon(awardIds[i]);
                    showResouceLabels[i].Show(outPutName2, outPutNameEx2);
                }
                else
                {
                    showResouceLabels[i].transform.gameObject.SetActive(false);
                }
            }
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

        public override void OnDestory()
        {
        }
    }
}
