/*
 * Replaces Awake and Init of VipLevelUpPopupPanel, and each first invokes the replaced method
 * through its __Hotfix_ field. Awake then sets maskAlpha to 0 and the base panel's private
 * _isOpenTweenScale to false. Init fills a grid with description rows for the current VIP level,
 * reusing row objects kept in the static desItems list, which ShowVipDes grows and trims by hiding
 * rows.
 */
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(VipLevelUpPopupPanel))]
    public class HotVipLevelUpPopupPanel
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;

        public static List<GameObject> desItems = new List<GameObject>();

        [ReplaceFunction]
        public static void Awake(VipLevelUpPopupPanel source)
        {
            __Hotfix_Awake.Invoke(source);
            source.maskAlpha = 0;
            // _isOpenTweenScale is declared on BasePanel, so the private field is looked up on
            // that type rather than on the panel's own type.
            source.SetPrivateField("_isOpenTweenScale", false, typeof(BasePanel));
        }

        [ReplaceFunction]
        public static void Init(VipLevelUpPopupPanel source, object obj = null, bool isResume = false)
        {
            __Hotfix_Init.Invoke(source, obj, isResume);
            UILabel privilegelabel = source.transform.Find("privilegeLabel").GetComponent<UILabel>();
            GameObject perfab = source.GetComponent<PrefabMount>().GetGameObject("VipLabelItem");
            UIGrid grid = source.transform.Find("LabelScroll View/Grid").GetComponent<UIGrid>();
            UIScrollView scrollView = source.transform.Find("LabelScroll View").GetComponent<UIScrollView>();
            // desItems is static and shared across calls, so it is rebuilt from the grid's current
            // children before any rows are reused or added.
            desItems.Clear();
            int count = grid.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                desItems.Add(grid.GetChild(i).gameObject);
            }

            VIPDefinition currentDef = VIPDefined.GetInstance().GetVIPDefinition(UserManager.vipLevel);
            var desDatas = new List<VipDesData>();

            // Rows are refreshed only when the definition carries both the "new" and "up" entries;
            // otherwise rows already in the grid keep their previous state.
            if (currentDef.passHotData.TryGetValue("new", out string isNew) && currentDef.passHotData.TryGetValue("up", out string isUp))
            {
                HotVIPDefinition.GetDesDatas(desDatas, currentDef.des, isNew, isUp);
                ShowVipDes(desDatas, grid, perfab);
            }
            // Reposition lays out the rows again and ResetPosition scrolls back to the start, both
            // after rows may have been shown or hidden.
            grid.GetComponent<UIGrid>().Reposition();
            scrollView.ResetPosition();
        }

        /// <summary>
        /// Row i shows desDatas[i]; missing rows are created from the prefab, and surplus rows are
        /// hidden rather than destroyed. Example: with 3 rows and 5 entries, rows 0–2 are reused
        /// and 2 are added; a later call with 2 entries hides rows 2–4.
        /// </summary>
        private static void ShowVipDes(List<VipDesData> desDatas, UIGrid grid, GameObject perfab)
        {
            int len = 0;
            for (; len < desDatas.Count; len++)
            {
                GameObject desItem;
                VipDesData data = desDatas[len];
                if (desItems.Count <= len)
                {
                    desItem = NGUITools.AddChild(grid.transform, perfab);
                    desItems.Add(desItem);
                }
                else
                {
                    desItem = desItems[len];
                }
                UILabel desLabel = desItem.transform.Find("DesLabel").GetComponent<UILabel>();
                UILabel addLabel = desItem.transform.Find("AddLabel").GetComponent<UILabel>();
                GameObject isNew = desLabel.transform.Find("New").gameObject;
                GameObject isUp = addLabel.transform.Find("Up").gameObject;

                desItem.SetActive(true);
                desLabel.text = data.des;
                addLabel.text = data.num;
                isNew.SetActive(data.isNew);
                isUp.SetActive(data.isUp);
            }

            for (; len < desItems.Count; len++)
            {
                desItems[len].SetActive(false);
            }
        }
    }
}
