/*
 * Gem guide that uses the "awardId" entry of guide-group definition 543 to decide both whether the
 * guide may start and whether it may be passed. Starting also waits until no top mask module is
 * shown and some hero has reached gemOpenLevel. Start opens the guide panel with the same id 543.
 * On each advance, GuideInfoIsEnd checks whether the current special step still finds its target
 * in the bag or hero list, and the guide ends when it does not.
 */
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Guide
{
    public class GemStoneFuncGuide : CommonFuncGuide
    {
        public GemStoneFuncGuide(uint id) : base(id)
        {
        }

        public override void Start()
        {
            base.Start();

            UIManager.ShowModule(HotfixUIModuleName.GuideOpenPanel, 543u);
        }

        public override bool IsCanPass()
        {
            // If the base check fails, the awardId must parse to a nonzero id that AwardManager
            // has granted at least once; a missing definition or key, or the value "0", gives
            // false.
            if (base.IsCanPass()) { return true; }
            GuideGroupDefinition def = NewGuideGroupsDefined.GetInstance().GetDefinition(543u);
            string awardIdStr;
            if (def != null && def.passHotData.TryGetValue("awardId", out awardIdStr))
            {
                uint awardId = awardIdStr.ToUInt32();
                if (awardId != 0 && AwardManager.GetTimes(awardId) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public override bool IsCheckCanStart()
        {
            if (UIManager.GetTopMaskModule() != null)
            {
                return false;
            }
            //引导表顺序
            GuideGroupDefinition def = NewGuideGroupsDefined.GetInstance().GetDefinition(543u);
            // A present definition must hold a nonzero awardId, so a missing key or "0" blocks
            // start; a null definition skips this check entirely.
            if (def != null)
            {
                string awardIdStr;
                if (def.passHotData.TryGetValue("awardId", out awardIdStr))
                {
                    if (awardIdStr.ToUInt32() == 0)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // At least one hero must be at or above gemOpenLevel before the base check is
            // consulted.
            if (HeroManager.GetList().Find(p => p.level >= HotProjectDefined.gemOpenLevel) == null)
            {
                return false;
            }
            return base.IsCheckCanStart();
        }

        public override void GoToNextGuide()
        {
            // The guide ends instead of advancing when the current step's target is gone.
            if (GuideInfoIsEnd())
            {
                EndGuide();
                return;
            }
            base.GoToNextGuide();
        }

        private bool GuideInfoIsEnd()
        {
            // Returns false (keep going) for a null guideInfo, special 0 or an unhandled special
            // value, and returns true (end) when the target is missing; any exception also returns
            // true, so a failure ends the guide rather than escaping GoToNextGuide.
            try
            {
                if (controller.guideInfo != null && controller.guideInfo.special != 0)
                {
                    switch (controller.guideInfo.special)
                    {
                        case 1://bag
                            UIModuleProxy module = UIManager.GetModule("BagPanel");
                            if (module == null || module.gameObject == null || !module.gameObject.activeInHierarchy) { return true; }
                            BagPanel bagPanel = module.gameObject.GetComponent<BagPanel>();
                            if (bagPanel == null) { return true; }
                            // The scroll view is read from the panel's private _bagScrollView
                            // field through ClassPrivateTool.
                            BagScrollView bagScrollView = ClassPrivateTool.GetPrivateField(bagPanel, "_bagScrollView", null) as BagScrollView;
                            if (bagScrollView == null) { return true; }
                            if (bagScrollView.datasList != null)
                            {
                                for (int i = 0; i < bagScrollView.datasList.Count; i++)
                                {
                                    ItemInfo itemInfo = bagScrollView.datasList[i] as ItemInfo;
                                    // The scan stops at the first entry that is not an ItemInfo,
                                    // and also at the first entry with itemId 900 and count 1:
                                    // that entry's view is renamed "BagItemGem" and the guide
                                    // continues, or, if it has no view, the loop breaks and the
                                    // guide ends.
                                    if (itemInfo == null) { break; }
                                    if (itemInfo.itemId == 900 && itemInfo.count == 1)
                                    {
                                        BagItem item = bagScrollView.GetItem(itemInfo) as BagItem;
                                        if (item != null)
                                        {
                                            item.name = "BagItemGem";
                                            return false;
                                        }
                                        break;
                                    }

                                }
                            }
                            return true;
                        case 2://heros
                            UIModuleProxy heroListModule = UIManager.GetModule("HeroListPanel");
                            if (heroListModule == null || heroListModule.gameObject == null || !heroListModule.gameObject.activeInHierarchy) { return true; }
                            HeroListPanel heroListPanel = heroListModule.gameObject.GetComponent<HeroListPanel>();
                            if (heroListPanel == null) { return true; }
                            HeroListSV heroListSV = ClassPrivateTool.GetPrivateField(heroListPanel, "_heroListSV", null) as HeroListSV;
                            if (heroListSV == null) { return true; }
                            if (heroListSV.datasList != null)
                            {
                                for (int i = 0; i < heroListSV.datasList.Count; i++)
                                {
                                    HeroInfo heroInfo = heroListSV.datasList[i];
                                    EquipInfo equipInfo = heroInfo.GetEquipInfoByPart(2);
                                    // The first hero at or above gemOpenLevel with equipment in
                                    // part 2 is chosen; its list item is renamed
                                    // "HeroListItemGem", and if it has no list item the guide
                                    // ends.
                                    if (heroInfo.level >= HotProjectDefined.gemOpenLevel && equipInfo != null)
                                    {
                                        HeroListItem item = heroListSV.GetItem(heroInfo) as HeroListItem;
                                        if (item != null)
                                        {
                                            item.name = "HeroListItemGem";
                                            return false;
                                        }
                                        break;
                                    }
                                }
                            }
                            return true;
                    }

                }
                return false;
            }
            catch
            {
                return true;
            }
        }
    }
}
