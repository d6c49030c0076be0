/*
 * Shows a building's seat count and its output row, with gains for upgrade preview. Init stores
 * the building and level definitions so that OnHeroChange can recount seats when the building's
 * heroes change. OnHeroChange is added in OnEnable and removed in OnDisable. The help button opens
 * a description panel.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.TaixuMirage;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.User;

namespace Dalnoro.Module
{
    class TaixuMirageSeatGroup : IGameHotFixItemInterface
    {

        UILabel seatNumberLabel;
        UILabel seatNumberLabelEx;
        ShowResouceGroup ShowResouceGroup;
        ShowResouceGroup ShowResouceGroup2;
        GameObject detailBtn;
        TaixuMirageBuildDefinition _def;
        TaixuMirageBuildLvDefinition _leveldef;

        public override void Awake()
        {

            detailBtn = transform.Find("detailBtn").gameObject;
            seatNumberLabel = transform.Find("seatLabel").GetComponent<UILabel>();
            seatNumberLabelEx = seatNumberLabel.transform.Find("Label").GetComponent<UILabel>();
            ShowResouceGroup = new ShowResouceGroup(transform.Find("outPut"));
        }
        public void Init(object obj = null)
        {

        }

        public void Init(TaixuMirageBuildInfo info, TaixuMirageBuildDefinition def, TaixuMirageBuildLvDefinition leveldef, int upgradelevel = 0)
        {
            _def = def;
            _leveldef = leveldef;
            RefreshSeatCountShow(def,leveldef);
            TaixuMirageBuildLvDefinition listdef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(def.id, info.level + (uint)upgradelevel);
            // param1 is an item id and param2 is the per-minute output; uint.Parse throws
            // FormatException if param1 is not a number.
            string itemName1 = ItemDefined.GetInstance().GetItemName(uint.Parse(leveldef.param1));
            string outPutName1 = string.Format(LangDefined.GetText("{0}:{1}/分钟"), itemName1, leveldef.param2);
            string outPutNameEx = null;
            // Gains are shown only in upgrade preview with an existing target level. Otherwise the
            // seat extra label is hidden and outPutNameEx stays null, which also hides the output
            // extra label.
            if (upgradelevel != 0 && listdef != null)
            {
                uint curSeats = leveldef.param3.ToUInt32();
                uint nextSeats = listdef.param3.ToUInt32();
                seatNumberLabelEx.gameObject.SetActive(true);
                // The seat gain is the target param3 minus the current param3; for example, 6 and
                // 5 give "+1".
                seatNumberLabelEx.text = "+" + (nextSeats-curSeats);
                
                uint nextOutput = listdef.param2.ToUInt32();
                uint curOutput = leveldef.param2.ToUInt32();

               
                // The output gain is the difference in param2 between the target and current
                // levels.
                outPutNameEx = "+" + (nextOutput-curOutput);
            }
            else {
                seatNumberLabelEx.gameObject.SetActive(false);
            }
            ShowResouceGroup.Show(outPutName1, outPutNameEx);
            ShowResouceGroup.SetIcon(uint.Parse(leveldef.param1));
        }
        /// <summary>
        /// 刷新座位数展示
        /// </summary>
        /// <param name="def"></param>
        /// <param name="leveldef"></param>
        void RefreshSeatCountShow(TaixuMirageBuildDefinition def,TaixuMirageBuildLvDefinition leveldef)
        {
            //最高级就要算兼职出战人数用的
            if (TaixuMirageBuildDefined.GetInstance().IsMax(def.id,leveldef.level))
            {
                int maxNum = int.Parse(leveldef.param3);
                int ex = 0;
                // Each hero whose rank reaches extendHeroStar adds one seat until extendMaxNum is
                // reached. With param3 "5", four such heroes and a cap of 2, the label shows 7.
                foreach (var uid in TaixuMirageManager.heroList)
                {
                    // Heroes the manager cannot find are skipped.
                    HeroInfo info = HeroManager.GetInfoByUid(uid);
                    if (info!=null && info.rank>=HotProjectDefined.extendHeroStar && ex<HotProjectDefined.extendMaxNum)
                    {
                        ex++;
                    }
                }
                uint outNum = (uint)(ex+maxNum);
                seatNumberLabel.text = outNum.ToString();
            }
            //不是最高级直接显示
            else
            {
                // Below max level, param3 is shown as text without parsing.
                seatNumberLabel.text = leveldef.param3;
            }
        }

        public override void OnDisable()
        {
            TaixuMirageManager.OnBuildHeroChange-= OnHeroChange;
            UIEventListener.Get(detailBtn).onClick -= OnClickHelp;
        }

        public override void OnEnable()
        {
            TaixuMirageManager.OnBuildHeroChange += OnHeroChange;
            UIEventListener.Get(detailBtn).onClick += OnClickHelp;
            
        }

        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }

        void OnHeroChange(List<uint> arg1,List<uint> arg2)
        {
            // Uses the definitions from the latest Init, so Init must have run before a hero
            // change event arrives.
            RefreshSeatCountShow(_def, _leveldef);
        }

        void OnClickHelp(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("MirageAtticHelp"));
        }

    }
}
