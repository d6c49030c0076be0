/*
 * Replaces two methods of GuildResearchResetPanel to add an extend-reset mode beside the pro and
 * regular resets. Init unpacks the open argument and writes _isPro and _info into the panel's
 * private fields. It then sets the title, cost icon, cost text and description for one mode.
 * OnResetClick reads those fields back and checks that the player holds enough of the matching
 * cost item. It then sends that mode's reset request and hides the panel. The mode flag _isExtend
 * is static and set only by Init, so Init must run before a click.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.UI;
using Dalnoro.App.Award;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuildResearchResetPanel))]
    class HotGuildResearchResetPanel
    {
        /// <summary>
        /// Shared across panel instances. Each Init that receives data resets it to false before
        /// reading the optional flag.
        /// </summary>
        private static bool _isExtend = false;

        [ReplaceFunction]
        private static void OnResetClick(GuildResearchResetPanel source, UnityEngine.GameObject go)
        {
            // Reads back the values that Init stored in the panel's private fields.
            GuildResearchInfo info = (GuildResearchInfo)source.GetPrivateField("_info");
            bool _isPro = (bool)source.GetPrivateField("_isPro");
            if (info == null)
                return;
            if (_isExtend)
            {
                // The extend cost is the diamond cost of the extend award for info.pro, checked
                // against item id 2. Init shows this same figure.
                if (ItemManager.GetItemCount(2) < AwardManager.GetAwardDiamondCost(HotProjectDefined.GetResearchExtendAward(info.pro)))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("所需的消耗物品数量不足"));
                    return;
                }
                // Extend resets go to ResearchExtendManager, not to the guild research handler
                // used below.
                App.ResearchExtendManager.ReqResetResearch(info.pro);
                UIManager.HideModule(typeof(GuildResearchResetPanel).Name);//关闭重置面板
                return;
            }
            if (_isPro)
            {
                // A free pro reset costs 0, so the count check passes whatever the player holds.
                uint resetCost = info.isFree ? 0 : HotProjectDefined.guildProResetNum;
                if (ItemManager.GetItemCount(HotProjectDefined.guildProResetId) < resetCost)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("所需的消耗物品数量不足"));//物体数量不足
                    return;
                }
            }
            else
            {
                // Regular mode uses the shared free flag and the project-wide reset item and
                // count.
                bool resetFree = HotGuildResearchHandler.AllResetIsFree;
                if (ItemManager.GetItemCount(ProjectDefined.GetInstance().guildResetId) < (resetFree ? 0 : ProjectDefined.GetInstance().guildResetNum))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("所需的消耗物品数量不足"));//物体数量不足
                    return;
                }
            }
            // Both non-extend modes send this same request, which differs only by _isPro.
            GuildManager.researchHandler.GuildResearchReset(_isPro, info.pro);
            UIManager.HideModule(typeof(GuildResearchResetPanel).Name);//关闭重置面板
        }


        [ReplaceFunction]
        public static void Init(GuildResearchResetPanel source, object obj = null, bool isResume = false)
        {
            // A null argument leaves the panel's fields and _isExtend at their previous values.
            if (obj != null)
            {
                
                // Expected layout: [0] is the isPro bool, [1] is the GuildResearchInfo, and an
                // optional [2] is the isExtend bool.
                object[] data = obj as object[];
                var _isPro = (bool)data[0];
                var info = data[1] as GuildResearchInfo;
                _isExtend = false;
                if (data.Length > 2)
                {
                    _isExtend = (bool)data[2];
                }
                source.SetPrivateField("_isPro", _isPro);
                source.SetPrivateField("_info", info);
                var iconTrans = source.transform.Find("ResetButton/Icon");
                // Adds an ItemIconLoad when the icon node has none, so loader.Init always has a
                // target.
                var loader = iconTrans.GetComponent<ItemIconLoad>();
                if (loader == null)
                {
                    loader = iconTrans.AddComponent<ItemIconLoad>();
                }
                UILabel _costLabel = (UILabel)source.GetPrivateField("_costLabel");
                UILabel _desLabel = (UILabel)source.GetPrivateField("_desLabel");
                UILabel _titleLabel = source.transform.Find("Title/TitleLabel").GetComponent<UILabel>();
                if (_isExtend)
                {
                    _titleLabel.text = LangDefined.GetText("重置灵阶");
                    loader.Init(2);
                    // This figure matches the one OnResetClick checks against item 2.
                    _costLabel.text = AwardManager.GetAwardDiamondCost(HotProjectDefined.GetResearchExtendAward(info.pro)).ToString();

                    _desLabel.text = string.Format(TextDefined.GetInstance().GetText("GuildResearchDes2"));
                }
                else if (_isPro)
                {
                    _titleLabel.text = LangDefined.GetText("重置灵修");
                    loader.Init(HotProjectDefined.guildProResetId);
                    _costLabel.text = info.isFree ? 0.ToString() : HotProjectDefined.guildProResetNum.ToString();
                    _desLabel.text = string.Format(TextDefined.GetInstance().GetText("GuildResearchDes2"));
                }
                else
                {
                    _titleLabel.text = LangDefined.GetText("重置灵修");
                    bool resetFree = HotGuildResearchHandler.AllResetIsFree;
                    loader.Init(ProjectDefined.GetInstance().guildResetId);
                    _costLabel.text = resetFree ? 0.ToString() : ProjectDefined.GetInstance().guildResetNum.ToString();
                    // Only the regular mode fills the description with the reset count.
                    _desLabel.text = string.Format(TextDefined.GetInstance().GetText("GuildResearchDes1"), ProjectDefined.GetInstance().guildResetNum.ToString());
                }
            }
        }
    }
}
