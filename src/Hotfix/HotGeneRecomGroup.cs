/*
 * Adjusts the gene recommendation group. Awake turns on rank filtering with every rank in the
 * project's gene limit range, and TryCreateIconList reloads the scroll view with heroes in the
 * selected rank range. RefreshUI enlarges the selected model when only a uid is set, and
 * cancelling asks for confirmation when the offered unit is elite. Every replaced method except
 * OnCancelClick runs its stored handle first and then edits private fields read by name.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Gene;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Module.GeneRecomGroup))]
    internal class HotGeneRecomGroup
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_RefreshUI;
        private static wxb.Hotfix __Hotfix_TryCreateIconList;
        private static wxb.Hotfix __Hotfix_OnCancelClick;

        [wxb.ReplaceFunction]
        static public void Awake(Dalnoro.Module.GeneRecomGroup group)
        {
            __Hotfix_Awake.Invoke(group);
            var _filterInfo = ClassPrivateTool.GetPrivateField(group, "_filterInfo") as HeroFilterInfo;
            if (_filterInfo != null)
            {
                _filterInfo.isShowRank = true;
                _filterInfo.rankList = new List<byte>();
                // Ranks are inclusive: a min of 3 and a max of 5 give [3, 4, 5], and a min above
                // the max leaves the list empty.
                for (int i = ProjectDefined.GetInstance().geneLimitRankMin; i <= ProjectDefined.GetInstance().geneLimitRankMax; i++)
                {
                    _filterInfo.rankList.Add((byte)i);
                }
            }
        }

        [wxb.ReplaceFunction]
        static public void RefreshUI(Dalnoro.Module.GeneRecomGroup group)
        {
            __Hotfix_RefreshUI.Invoke(group);
            // Only the case of a uid with no id is handled. The model's scale field is set to 90,
            // and a loaded unit is scaled by 90/60 on all three axes from its x scale, so an x of
            // 2 becomes 3.
            if (GeneManager.uid == 0 || GeneManager.id == 0)
            {
                if (GeneManager.uid != 0 && GeneManager.id == 0)
                {
                    var modelView = ClassPrivateTool.GetPrivateField(group, "_selectModel") as UIModelView;
                    ClassPrivateTool.SetPrivateField(modelView, "_localScale", 90.0f);
                    if (modelView.unit != null)
                    {
                        float s = (modelView.unit.transform.localScale.x * 90.0f) / 60.0f;
                        modelView.unit.transform.localScale = new Vector3(s, s, s);
                    }

                }
            }
        }

        [wxb.ReplaceFunction]
        static public void TryCreateIconList(Dalnoro.Module.GeneRecomGroup group)
        {
            __Hotfix_TryCreateIconList.Invoke(group);
            HeroFilterInfo _filterInfo = ClassPrivateTool.GetPrivateField(group, "_filterInfo") as HeroFilterInfo;
            GeneRecomScrollView _scrollView = ClassPrivateTool.GetPrivateField(group, "_scrollView") as GeneRecomScrollView;
            List<App.Property.HeroInfo> arr = null;
            // Equal min and max select one rank, except 0, which leaves arr null so the scroll
            // view keeps what the replaced method built. Different values select an inclusive
            // range, so 2 and 4 keep ranks 2, 3 and 4.
            if (_filterInfo.selectRankMin == _filterInfo.selectRankMax)
            {
                if (_filterInfo.selectRankMin != 0)
                {
                    arr = _scrollView.datasList.FindAll(p => p.rank == _filterInfo.selectRankMin);
                }
            }
            else
            {
                arr = _scrollView.datasList.FindAll(p => p.rank >= _filterInfo.selectRankMin && p.rank <= _filterInfo.selectRankMax);
            }

            if (arr != null)
            {
                _scrollView.Init(arr);
            }
        }

        [wxb.ReplaceFunction]
        static void OnCancelClick(Dalnoro.Module.GeneRecomGroup group, UnityEngine.GameObject go)
        {
            // Cancelling does nothing unless both uid and id are set. For an elite unit, only the
            // alert's confirm callback sends ReqComfirmHero(false) and the other does nothing; a
            // non-elite unit cancels at once.
            if (GeneManager.uid != 0 && GeneManager.id != 0)
            {
                var unitDef = UnitDefined.GetInstance().GetUnitDefinition(GeneManager.id);
                if (unitDef != null && unitDef.isElite)
                {
                    App.UI.UIManager.ShowAlert("DefaultConfirmAlertPanel", Defined.LangDefined.GetText("本次置换出现了强力英雄，是否确认取消本次置换？"),
                      delegate (object o)
                      {
                          GeneManager.ReqComfirmHero(false);
                      },
                      delegate (object o)
                      {

                      }
                      );
                }
                else
                {
                    GeneManager.ReqComfirmHero(false);
                }
            }
        }
    }
}
