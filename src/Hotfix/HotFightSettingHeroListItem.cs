/*
 * Takes over two members of FightSettingHeroListItem, the entry drawn for each hero in the fight
 * setup list. RefreshUI hides two markers, lets the replaced method draw the item, and then sets
 * the icon label, the recommend, new-add and faeries markers and whether the item can be clicked,
 * all from item.Info. The hpRatio setter runs the replaced setter and then writes a percentage
 * label.
 */
using UnityEngine;
using Dalnoro.App.Faeries;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightSettingHeroListItem))]
    class HotFightSettingHeroListItem
    {
        private static wxb.Hotfix __Hotfix_RefreshUI;
        private static wxb.Hotfix __Hotfix_set_hpRatio;

        [wxb.ReplaceFunction]
        public static void RefreshUI(FightSettingHeroListItem item)
        {
            //隐藏万圣节南瓜角标
            var isAdd2 = item.transform.Find("isAdd2");
            if (isAdd2 != null)
            {
                isAdd2.gameObject.SetActive(false);
            }
            // 隐藏天庭招募圣兽的标识
            var firendHeroLabel = item.transform.Find("FirendHero")?.GetComponent<UILabel>();
            if (firendHeroLabel != null)
            {
                firendHeroLabel.gameObject.SetActive(false);
            }
            // Runs the replaced RefreshUI. Everything after this call overrides the marker and
            // collider state it leaves, so those steps must stay after it.
            __Hotfix_RefreshUI.Invoke(item);
            var _icon = ClassPrivateTool.GetPrivateField(item, "_icon") as Dalnoro.App.UI.CommonIcon;
            _icon.SetCommonLabel(true);
            var recommendMark = item.transform.Find("recommendSprite").gameObject;
            var isAddMark = item.transform.Find("isAdd");
            var itemCollider = item.gameObject.GetComponent<BoxCollider>();
            //推荐
            if (item.Info != null && HotHeroInfo.GetRecommend(item.Info))
            {
                recommendMark.SetActive(true);
            }
            else
            {
                recommendMark.SetActive(false);
            }

            //新桂花是否新增专用角标
            if (isAddMark != null)
            {
                if (item.Info != null && HotHeroInfo.GetNewMysteryIsAdd(item.Info))
                {
                    isAddMark.gameObject.SetActive(true);
                }
                else
                {
                    isAddMark.gameObject.SetActive(false);
                }
            }

            //活动英雄只能看 不能操作
            if (item.Info != null && (HotHeroInfo.IsActivityFix(item.Info) || HotHeroInfo.GetHeroLegendAddHero(item.Info)))
            {
                itemCollider.enabled = false;
            }
            else
            {
                itemCollider.enabled = true;
            }

            // 魔者
            var fiaryInfo = FaeriesManager.GetMyHeroFaeriesInfo(item.Info);
            if (fiaryInfo != null)
            {
                var faeries = item.transform.Find("Faeries");
                if (faeries != null)
                {
                    var icon = faeries.GetComponent<Dalnoro.App.UI.IconLoad>();
                    if (icon == null)
                    {
                        icon = faeries.AddComponent<Dalnoro.App.UI.IconLoad>();
                    }
                    icon.gameObject.SetActive(true);
                    icon.Init(HotfixAssetChildPath.IconFaeries, fiaryInfo.def.icon);
                }
            }
            else
            {
                item.transform.Find("Faeries")?.gameObject.SetActive(false);
            }
        }

        [wxb.ReplaceFunction]
        public static void set_hpRatio(FightSettingHeroListItem item,float value)
        {
            // hp百分比
            __Hotfix_set_hpRatio.Invoke(item, value);
            var tmpObj = item.transform.Find("HpBar/perLabl");
            if (tmpObj != null)
            {
                // The "0.#" format keeps at most one decimal: 0.456 becomes 45.6 and shows
                // "45.6%", 0.4567 shows "45.7%", and 0.5 shows "50%".
                tmpObj.GetComponent<UILabel>().text = (value * 100f).ToString("0.#") + "%";
            }
        }
    }
}
