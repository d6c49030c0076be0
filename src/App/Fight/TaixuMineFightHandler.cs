/*
 * Finishes a Taixu mirage mine fight from TaiXuMirageMineManager state. ReqSettle and
 * ChangeSceneJump each log a warning on entry. ReqSettle shows battleResultInfo, or goes to the
 * main scene when it is null. The return path opens the Taixu panel, then the mine panel, and
 * shows the item list after a won SaveOther fight. The other lifecycle overrides are empty.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    public class TaixuMineFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            Debug.LogWarning("ReqSettle");
            if (TaiXuMirageMineManager.battleResultInfo != null)
            {
                UIManager.ShowModule("AdventureResultPanel", TaiXuMirageMineManager.battleResultInfo, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {
            Debug.LogWarning("ChangeSceneJump");
            // 退进太虚主界面
            UIManager.ShowModule(HotfixUIModuleName.TaixuMiragePanel);
            // 弹出太虚矿脉主界面
            UIManager.ShowModule(HotfixUIModuleName.TaixuMirageMinePanel);


            // The item list is shown only when three things hold: fightType is SaveOther, a
            // battleResultInfo is stored, and its isWin is true. Any other fight type, a missing
            // result or a loss opens only the two panels.
            if (TaiXuMirageMineManager.fightType == TaiXuMirageMineFightType.SaveOther)
            {
                if (TaiXuMirageMineManager.battleResultInfo != null)
                {
                    if (TaiXuMirageMineManager.battleResultInfo.isWin)
                    {
                        PropertyManager.ShowItemList();
                    }
                }
            }
        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.TAIXUMINE;
        }

        /// <summary>
        /// Empty overrides with no base call, so skip, settlement UI, settlement, start and over do
        /// nothing here.
        /// </summary>
        public override void OnFightSkip()
        {

        }

        public override void ShowSettlementUI(object obj)
        {

        }

        public override void SettlementHandler()
        {
        }

        public override void FightStart(FightLogInfo fightLogInfo)
        {
        }

        public override void OnOver(bool isFinish)
        {
        }
    }
}
