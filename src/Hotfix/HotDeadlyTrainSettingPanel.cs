/*
 * Patches the deadly-train formation setting panel. Before the original table refresh runs, each
 * formation entry's sortPower is reset from the current fightPower of the matching hero. Clicking
 * a hero item toggles it in or out of the manager's totalHeroList, with a cap check. Both click
 * paths end by refreshing the item's icon and rerunning RefreshShowTable by reflection, so power
 * values are renewed after every change.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(DeadlyTrainSettingPanel))]
    internal class HotDeadlyTrainSettingPanel
    {
        private static wxb.Hotfix __Hotfix_RefreshShowTable;

        #region PublicFunction
        [ReplaceFunction]
        private static void RefreshShowTable(DeadlyTrainSettingPanel panel)
        {
            //好几处使用同一个类，并且都用到了sortPower ，为了避免都进行修改，使用了热更方式
            // 因为还是有前置添加阵容的弹窗 导致从那里进来的时候没刷新过 sortPower
            try
            {
                // Null entries, and entries whose uid is not found in HeroManager, keep their
                // previous sortPower. An exception stops this loop but not the original refresh
                // that follows.
                for (int i = 0; i < DeadlyTrainManager.totalHeroList.Count; i++)
                {
                    DeadlyTrainHeroInfo formationHeroInfo = DeadlyTrainManager.totalHeroList[i];
                    if (formationHeroInfo != null)
                    {
                        HeroInfo heroInfo = HeroManager.GetInfoByUid(formationHeroInfo.uid);
                        if (heroInfo != null)
                        {
                            formationHeroInfo.sortPower = heroInfo.fightPower;
                        }
                    }
                }
            }
            catch { }
            __Hotfix_RefreshShowTable.Invoke(panel);
        }

        [ReplaceFunction]
        private static void OnItemClick(DeadlyTrainSettingPanel panel, GameObject arg1, bool arg2)
        {
            DeadlyTrainHeroListItem item = arg1.GetComponent<DeadlyTrainHeroListItem>();
            // Deselecting is always allowed; only adding a hero while IsMax is true is refused.
            // The tip shows the literal 5 as its limit rather than a value read from the manager.
            if (DeadlyTrainManager.IsMax() && !item.Info.isSelect)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("上场英雄不能超过{0}个！"), 5), 1f);
            }
            else
            {
                if (!item.Info.isSelect)
                {
                    // The new formation entry copies identity and progress fields from the item's
                    // info. Its sortPower is left for RefreshShowTable to fill.
                    DeadlyTrainHeroInfo formationHeroInfo = new DeadlyTrainHeroInfo()
                    {
                        uid = item.Info.uid , 
                        unitId = item.Info.unitId , 
                        skinId = item.Info.skinId , 
                        level = item.Info.level , 
                        rank = item.Info.rank ,
                    };
                    DeadlyTrainManager.totalHeroList.Add(formationHeroInfo);

                    // Clothes are carried over through HotHeroInfo's helpers rather than in the
                    // initializer.
                    HotHeroInfo.SetHeroShowClothes(formationHeroInfo, HotHeroInfo.GetHeroShowClothes(item.Info));

                    item.Info.isSelect = true;
                }
                else
                {
                    // The entry is found by uid, so it does not need to be the same object as
                    // item.Info. If no entry matches, only the selection flag is cleared.
                    DeadlyTrainHeroInfo formationHeroInfo = DeadlyTrainManager.totalHeroList.Find((DeadlyTrainHeroInfo p) => p.uid == item.Info.uid);
                    if (formationHeroInfo != null)
                    {
                        DeadlyTrainManager.totalHeroList.Remove(formationHeroInfo);
                    }
                    item.Info.isSelect = false;
                }

                item.RefreshSettingIcon();
                // The private refresh is called by name, so the table redraws with the updated
                // list.
                ClassPrivateTool.CallPrivateMethod(panel , "RefreshShowTable");
                
            }
        }
        #endregion
    }
}
