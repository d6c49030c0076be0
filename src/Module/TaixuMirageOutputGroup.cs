/*
 * Fills up to three resource rows that describe a production building's output and storage, and
 * shows or hides a claim button. Init reads current values from leveldef and, for upgrade preview,
 * the target level's param2 to param4. It then takes one of two layouts depending on the building
 * id. OnEnable and OnDisable add and remove the claim click handler as a pair; a click requests
 * the reward for the building stored in _def by the latest Init.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.Award;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
namespace Dalnoro.Module
{
    class TaixuMirageOutputGroup : IGameHotFixItemInterface
    {

        ShowResouceGroup[] showResouceLabels;
        GameObject getBtn;
        GameObject _redPoint;
        TaixuMirageBuildDefinition _def;
        public override void Awake()
        {
            showResouceLabels = new ShowResouceGroup[3];
            showResouceLabels[0] = new ShowResouceGroup(transform.Find("resouce1"));
            showResouceLabels[1] = new ShowResouceGroup(transform.Find("resouce2"));
            showResouceLabels[2] = new ShowResouceGroup(transform.Find("resouce3"));

            getBtn = transform.Find("getBtn").gameObject;
            _redPoint = getBtn.transform.Find("RedPoint").gameObject;
        }
        public void Init(object obj = null)
        {

        }

        public void Init(TaixuMirageBuildInfo info, TaixuMirageBuildDefinition def, TaixuMirageBuildLvDefinition leveldef, int upgradelevel = 0)
        {
            _def = def;
            //获取升级后等级的数据，用于显示升级带来的提升
            TaixuMirageBuildLvDefinition listdef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(def.id, info.level + (uint)upgradelevel);
            // These arrays stay null when the target level has no definition; every read of them
            // below sits behind the same listdef null check.
            uint[] colIds = listdef != null ? listdef.param2.ToUintArray(',') : null;
            float[] everySeconds = listdef != null ? listdef.param3.ToFloatArray(',') : null;
            int[] maxnums = listdef != null ? listdef.param4.ToIntArray(',') : null;

            if (def.id == 3)
            {
                // This layout has no claim button. It shows one row per award id, with a
                // per-minute rate taken directly from param2.
                getBtn.SetActive(false);
                    uint[] awardIds = leveldef.param1.ToUintArray(',');
                uint[] singleResults = leveldef.param2.ToUintArray(',');                
                for (int i = 0; i < showResouceLabels.Length; i++)
                {
                    // Rows past the number of award ids are hidden, so param1 "101,102" shows two
                    // rows and hides the third.
                    if (i < awardIds.Length)
                    {
                        string awardName = ItemDefined.GetInstance().GetItemName(awardIds[i]);
                        showResouceLabels[i].transform.gameObject.SetActive(true);
                        string outPutName = string.Format(LangDefined.GetText("{0}:{1}/分钟"), awardName, TextUtil.ShowGetNum(singleResults[i]));
                        string outPutNameEx = null;
                        if (listdef != null && upgradelevel != 0 )
                        {
                            
                            // The gain is the target level's param2 entry minus the current one at
                            // the same index.
                            outPutNameEx = string.Format(LangDefined.GetText("+{0}/分钟"), TextUtil.ShowGetNum((colIds[i] - singleResults[i])));
                        }
                        showResouceLabels[i].Show(outPutName, outPutNameEx);
                        showResouceLabels[i].SetIcon(awardIds[i]);
                    }
                    else
                    {
                        showResouceLabels[i].transform.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Only the first entry of each array is used. Row one shows the daily yield, row
                // two shows the stored amount against the cap, and row three is hidden.
                uint[] awardIds = leveldef.param1.ToUintArray(',');
                float[] colResultTimes = leveldef.param2.ToFloatArray(',');
                float[] ownResults = leveldef.param3.ToFloatArray(',');
                int[] maxnum = leveldef.param4.ToIntArray(',');
                string awardName = ItemDefined.GetInstance().GetItemName(awardIds[0]);
                // The daily yield is param2 times dayToSec divided by param3, rounded half up by
                // adding 0.5 before flooring; a raw 123.6 becomes 124.
                int res = Mathf.FloorToInt(colResultTimes[0] * EveryTimeMultyple.dayToSec/ownResults[0]+0.5f);
                int tmaxnum = maxnum[0];
                string outPutName = string.Format(LangDefined.GetText("{0}:{1}/天"), awardName, TextUtil.ShowGetNum(res));
                bool canget;
                bool willUp;
                // GetCanGet returns the stored amount. It also decides whether the claim button is
                // shown and whether its red point is lit.
                long stored = TaixuMirageBuildItem.GetCanGet(info, out canget, out willUp);
                getBtn.SetActive(canget);
                _redPoint.SetActive(willUp);
                string outPutName2 = string.Format(LangDefined.GetText("{0}上限:{1}/{2}"), awardName, TextUtil.ShowGetNum(stored), TextUtil.ShowGetNum(tmaxnum));
                string outPutNameEx = null;
                string outPutNameEx2 = null;
                if (listdef != null && upgradelevel != 0)
                {
                    // The target yield uses the same formula on the target level's values. The
                    // gain is the difference of the two raw values, rounded once, so raw values of
                    // 150.3 and 123.6 give 27.
                    int yieldGain = Mathf.FloorToInt((float)(colIds[0] * EveryTimeMultyple.dayToSec) / everySeconds[0] - colResultTimes[0] * EveryTimeMultyple.dayToSec / ownResults[0] + 0.5f);
                    // The cap gain is the target param4 minus the current one.
                    int capGain = maxnums[0]-maxnum[0];
                    outPutNameEx = string.Format(LangDefined.GetText("+{0}/天"), TextUtil.ShowGetNum(yieldGain));
                    outPutNameEx2 = string.Format(LangDefined.GetText("+{0}"), TextUtil.ShowGetNum(capGain));
                }

                showResouceLabels[0].transform.gameObject.SetActive(true);
                showResouceLabels[1].transform.gameObject.SetActive(true);
                
                
                showResouceLabels[0].SetIcon(awardIds[0]);
                showResouceLabels[1].SetIcon(awardIds[0]);
                showResouceLabels[0].Show(outPutName, outPutNameEx);
                showResouceLabels[1].Show(outPutName2, outPutNameEx2);
                showResouceLabels[2].transform.gameObject.SetActive(false);
            }
        }

        public override void OnDisable()
        {
            UIEventListener.Get(getBtn).onClick -= OnClickGet;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(getBtn).onClick += OnClickGet;
        }



        public void RefreshTime()
        {
            
        }
        void OnClickGet(GameObject btn)
        {
            // Requests only this building's award; the two flags are passed to the manager as
            // given.
            TaixuMirageManager.ReqBuildAwardGet(new List<uint> () { _def.id }, true, false);
        }



        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }




        
    }
}
