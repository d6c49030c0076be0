/*
 * Runs the event's daily sign-in panel. RefreshUI finds today's slot through GetCampNew and checks
 * signList for today and yesterday. That check sets the sign button's gray state and red point and
 * shows the repair button. RefreshSignUI then shows the sign day count, the current sign buff and
 * a preview of the next tier. The sign button requests a normal sign, and the repair button asks
 * for confirmation of a cost before requesting a repair sign. The reply arrives through
 * OnSignBack, which redraws the panel, as does OnTimeReset.
 */
using System;
using System.Linq;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.AncientWars;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
namespace Dalnoro.Module
{
    public class AncientWarsSignGroup : IGameHotFixItemInterface {
        private UIGrid _buttonGrid;
        private UISprite _signButton;
        private GameObject _redPoint;
        private GameObject _repairButton;

        private UILabel _signLabel;
        private IconLoad _icon;
        private UILabel _levelLabel;
        private UIGrid _grid;
        private IconLoad _signBuff;
        private UILabel _signBuffLabel;
        private UILabel _signAddLabel;
        private UIWidget _signAdd;
        private GameObject _awardButton;
        public override void Awake() {
            _buttonGrid = transform.Find("ButtonGrid").GetComponent<UIGrid>();
            _signButton = _buttonGrid.transform.Find("SignButton").GetComponent<UISprite>();
            _redPoint = _signButton.transform.Find("RedPoint").gameObject;
            _repairButton= _buttonGrid.transform.Find("RepairButton").gameObject;

            _signLabel = transform.Find("SignLabel").GetComponent<UILabel>();
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            _signBuff = _grid.transform.Find("Buff").AddComponent<IconLoad>();
            _signBuffLabel = _signBuff.transform.Find("LevelLabel").GetComponent<UILabel>();
            _signAddLabel = _grid.transform.Find("SignAdd/SignAddLabel").GetComponent<UILabel>();
            _signAdd = _grid.transform.Find("SignAdd").GetComponent<UIWidget>();

            _icon = transform.Find("Buff").AddComponent<IconLoad>();
            _levelLabel = transform.Find("Buff/LevelLabel").GetComponent<UILabel>();

            _awardButton = transform.Find("AwardButton").gameObject;


        }
        /// <summary>
        /// Must follow Awake, since RefreshUI uses the widgets cached there.
        /// </summary>
        public void Init() {
            RefreshUI();
        }
        private void RefreshUI() {
            // A result of 0 is handled as no current camp: the sign button turns gray and both
            // hints are hidden.
            byte man=AncientWarsManager.GetCampNew(out int index);
            if (man ==0 ) {
                _signButton.SetGray(true);
                _redPoint.SetActive(false);
                _repairButton.SetActive(false);
            } else {
                // Turns the camp and day into one slot number used across camps. For example, with
                // OrdinaryCampDay 3, man 2 and index 2, the slot is 2 + 1*3 = 5, which signList is
                // checked against.
                int myIndex= index + (man-1)* AncientWarsManager.OrdinaryCampDay;
                bool isSigned= AncientWarsManager.signList.Contains(myIndex);
                // On a camp's first day (index 1), no earlier day is checked, so isPreSigned stays
                // true and the repair button is hidden.
                bool isPreSigned = true;
                if (index > 1) {
                    isPreSigned= AncientWarsManager.signList.Contains(myIndex - 1);
                }
                _signButton.SetGray(isSigned);
                _redPoint.SetActive(!isSigned);
                _repairButton.SetActive(!isPreSigned);
            }
            // Repositions after the repair button is toggled, so the grid closes or opens its gap.
            _buttonGrid.Reposition();
            RefreshSignUI();
        }
        private void RefreshSignUI() {
            int signDay = AncientWarsManager.signDay;
            _signLabel.text = signDay.ToString();

            AncientWarsBuffSubDefinition skill = null;
            // Only the first entry of the sign buff list is used.
            var temp = AncientWarsDefined.GetInstance().GetBuffListDef(AncientWarsDefined.SignBuff);
            if (temp != null && temp.Count >0) {
                var ancientWarsBuff = temp[0];
                // Scans from the top tier down for the first param at most signDay. With params 1,
                // 3 and 7 and signDay 4, it picks the tier with param 3.
                for (int i = ancientWarsBuff.subList.Count - 1; i >= 0; i--) {
                    var buffDef = ancientWarsBuff.subList[i];
                    if (buffDef.param <= signDay) {
                        skill = buffDef;
                        break;
                    }
                }
            }
            


            if (skill == null) {
                _icon.gameObject.SetActive(false);
            } else {
                _icon.gameObject.SetActive(true);
                var skillDef= SkillDefined.GetInstance().GetSkillDefinition(skill.skillId,0);
                if (skillDef != null) {
                    _icon.Init("Icon/Skill", skillDef.iconId);
                    _levelLabel.text = "Lv." + skillDef.level;
                    TipsManager.RegisterClick(TipsType.SkillTipsSkin, _icon.gameObject, 2, skillDef);
                }
            }

            // Shows the configured number of free times that signing adds.
            _signAddLabel.text = "+" + HotProjectDefined.ancientWarsFreeTimes;

            // Looks one day ahead to preview the tier that the next sign would give.
            int signDay1 = signDay + 1;

            AncientWarsBuffSubDefinition skill1 = null;
            if (temp != null && temp.Count > 0) {
                var ancientWarsBuff = temp[0];
                for (int i = ancientWarsBuff.subList.Count - 1; i >= 0; i--) {
                    var buffDef = ancientWarsBuff.subList[i];
                    if (buffDef.param <= signDay1) {
                        skill1 = buffDef;
                        break;
                    }
                }
            }


            

            // The preview is shown only when one more day reaches a new tier. Both scans return
            // entries from the same subList, so comparing references is enough. With params 1, 3
            // and 7, signDay 2 previews tier 3, while signDay 3 finds tier 3 in both scans and
            // hides the preview.
            if (skill1 != null && skill1!=skill) {
                var skillDef1 = SkillDefined.GetInstance().GetSkillDefinition(skill1.skillId, 0);
                if (skillDef1 != null) {
                    _signBuff.gameObject.SetActive(true);
                    _signBuff.Init("Icon/Skill", skillDef1.iconId);
                    _signBuffLabel.text = "Lv." + skillDef1.level;
                    TipsManager.RegisterClick(TipsType.SkillTipsSkin, _signBuff.gameObject, 2, skillDef1);
                }
            } else {
                _signBuff.gameObject.SetActive(false);
            }
            // Repositions after _signBuff is toggled so the grid keeps its spacing.
            _grid.Reposition();
        }
        public override void OnDestory()  { }
        /// <summary>
        /// Also unregisters the skill tips set in RefreshSignUI, on both the current-buff icon and
        /// the preview icon.
        /// </summary>
        public override void OnDisable()  {
            UIEventListener.Get(_signButton.gameObject).onClick -= OnSignClick;
            UIEventListener.Get(_repairButton).onClick -= OnRepairClick;
            UIEventListener.Get(_awardButton).onClick -= OnAwardClick;
            AncientWarsManager.OnSignBack -= OnSignBack;
            AncientWarsManager.OnTimeReset -= OnTimeReset;

            TipsManager.UnRegister(_icon.gameObject);
            TipsManager.UnRegister(_signBuff.gameObject);
        }

        public override void OnEnable()  {
            UIEventListener.Get(_signButton.gameObject).onClick += OnSignClick;
            UIEventListener.Get(_repairButton).onClick += OnRepairClick;
            UIEventListener.Get(_awardButton).onClick += OnAwardClick;
            AncientWarsManager.OnSignBack += OnSignBack;
            AncientWarsManager.OnTimeReset += OnTimeReset;
        }

        private void OnAwardClick(GameObject go) {
            UIManager.ShowModule(HotfixUIModuleName.AncientWarsRankAwardPanel);
        }

        private void OnTimeReset() {
            RefreshUI();
        }

        private void OnSignBack(bool obj) {
            RefreshUI();
        }

        /// <summary>
        /// A repair sign is offered only from a camp's second day on, and only when yesterday's
        /// slot is missing from signList. The confirm alert shows the configured cost and then
        /// sends ReqSign(true); every other case shows a float tip.
        /// </summary>
        private void OnRepairClick(GameObject go) {
            byte man = AncientWarsManager.GetCampNew(out int index);
            if (man == 0) {
                UIManager.ShowFloatTips(LangDefined.GetText("本期洪荒天道已结束"), 1);
                return;
            }
            int myIndex = index + (man - 1) * AncientWarsManager.OrdinaryCampDay;
            if (index > 1) {
                bool isPreSigned = AncientWarsManager.signList.Contains(myIndex - 1);
                if (isPreSigned == false) {
                    string tip = string.Format(LangDefined.GetText("是否花费{0}{1}进行补签"), HotProjectDefined.ancientWarsFillTimesCost, ItemFixedName.BlueDiamond);
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", tip, (object obj) => {
                        AncientWarsManager.ReqSign(true);
                    });
                } else {
                    UIManager.ShowFloatTips(LangDefined.GetText("当前无法补签"), 1);
                }
            } else {                 
                UIManager.ShowFloatTips(LangDefined.GetText("当前无法补签"), 1);
            }
        }

        /// <summary>
        /// Sends ReqSign(false) only when today's slot is not in signList. The result comes back
        /// through OnSignBack, which redraws the panel.
        /// </summary>
        private void OnSignClick(GameObject go) {
            byte man = AncientWarsManager.GetCampNew(out int index);
            if (man == 0) {
                UIManager.ShowFloatTips(LangDefined.GetText("本期洪荒天道已结束"), 1);
                return;
            }
            int myIndex = index + (man - 1) * AncientWarsManager.OrdinaryCampDay;
            bool isSigned = AncientWarsManager.signList.Contains(myIndex);
            if (isSigned == false) {
                AncientWarsManager.ReqSign(false);
            } else {
                UIManager.ShowFloatTips(LangDefined.GetText("今日已签到"), 1);
            }
        }

        public override void Start() { }

        
    }
}
