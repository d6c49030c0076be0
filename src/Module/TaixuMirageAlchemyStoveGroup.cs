/*
 * Fills three resource rows with a stove building's current level values and, in upgrade preview,
 * the gain of the target level. Awake binds the rows to the children resouce1 to resouce3. Init
 * writes nothing for other building ids.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
namespace Dalnoro.Module
{
    class TaixuMirageAlchemyStoveGroup : IGameHotFixItemInterface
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

            // The target level is the current level plus upgradelevel. With upgradelevel 0 it is
            // the current level, and no gain is shown.
            TaixuMirageBuildLvDefinition listdef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(def.id, info.level + (uint)upgradelevel);
            if (def.id == 8)//炼金炉
            {
                uint stoveMaxNum = leveldef.param1.ToUInt32();
                // param2 and param3 hold reductions, so the shown value is one minus each; for
                // example, param2 "0.3" displays as "70.0%".
                float time = 1 - leveldef.param2.ToFloat();
                float cost = 1 - leveldef.param3.ToFloat();
                string stoveMaxEx = null;
                string timeValue = null;
                string costValue = null;
                if (listdef != null && upgradelevel != 0)
                {
                    uint nextStoveMaxNum = listdef.param1.ToUInt32();
                    float nextTime = 1 - listdef.param2.ToFloat();
                    float nextCost = 1 - listdef.param3.ToFloat();

                    stoveMaxEx = string.Format(LangDefined.GetText("+{0}"), (nextStoveMaxNum - stoveMaxNum));
                    // Example: a current param2 of 0.3 and a target of 0.2 give 0.7 and 0.8, so
                    // the extra label reads "+10.0%".
                    timeValue = string.Format("+{0}%", ((nextTime - time) * 100f).ToString("0.0"));
                    costValue = string.Format("+{0}%", ((nextCost - cost) * 100f).ToString("0.0"));
                }

                // When no gain is computed, the extra strings stay null and Show hides the extra
                // labels.
                showResouceLabels[0].Show(stoveMaxNum.ToString(), stoveMaxEx);
                showResouceLabels[1].Show(string.Format("{0}%",(time*100f).ToString("0.0")), timeValue);
                showResouceLabels[2].Show(string.Format("{0}%", (cost * 100f).ToString("0.0")), costValue);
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
