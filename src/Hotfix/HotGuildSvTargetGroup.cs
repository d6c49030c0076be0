/*
 * Adjusts the guild elite target panel. After the panel's own Awake, it raises the sorting order
 * of the panel's UIPanel and of its "RecordSV" child. Init either requests the rank list or builds
 * the items directly, and OnEnable and OnDisable attach and detach the CloseButton and DesBtn
 * clicks. The static Group holds the enabled panel so the static close handler knows which object
 * to hide.
 */
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using wxb;
namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 公会jb
    /// </summary>
    [ReplaceType(typeof(GuildSvTargetGroup))]
    [AutoInitAndRelease]
    class HotGuildSvTargetGroup
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_OnEnable;

        [ReplaceFunction]
        static protected void Awake(GuildSvTargetGroup group)
        {
            __Hotfix_Awake.Invoke(group);
            UIUtil.UpdatePanelOrder(group.GetComponent<UIPanel>(), 2);

            UIUtil.UpdatePanelOrder(group.transform.Find("RecordSV").GetComponent<UIPanel>(), 2);
        }

        [ReplaceFunction]
        public static void Init(GuildSvTargetGroup group)
        {
            // When HasRankListData is true, only RequestEliteRank is called here; otherwise
            // CreateItemList and the _guildHurt group's Init run at once.
            if (GuildManager.guildEliteActionHandler.HasRankListData())
            {
                GuildManager.guildEliteActionHandler.RequestEliteRank();
            }
            else
            {
                ClassPrivateTool.CallPrivateMethod(group, "CreateItemList");
                (ClassPrivateTool.GetPrivateField(group, "_guildHurt") as GuildHurtSelfGroup).Init();
            }
        }

        /// <summary>
        /// Holds one panel at a time: set in OnEnable and set to null in OnDisable, so with two
        /// enabled panels, disabling either one nulls it for both.
        /// </summary>
        static GuildSvTargetGroup Group;

        [ReplaceFunction]
        static protected void OnDisable(GuildSvTargetGroup group)
        {
            __Hotfix_OnDisable.Invoke(group);
            Transform _colseBtn = group.transform.Find("CloseButton");
            if (_colseBtn != null)
            {
                // Removing a newly created delegate works because delegates for the same static
                // method compare equal, so this undoes the handler added in OnEnable.
                UIEventListener.Get(_colseBtn.gameObject).onClick -= new UIEventListener.VoidDelegate(OnClickClose);
            }
            _colseBtn = group.transform.Find("DesBtn");
            if (_colseBtn != null)
            {
                UIEventListener.Get(_colseBtn.gameObject).onClick -= new UIEventListener.VoidDelegate(OnClickDes);
            }
            Group = null;
        }

        [ReplaceFunction]
        static protected void OnEnable(GuildSvTargetGroup group) 
        {
            Group = group;
            __Hotfix_OnEnable.Invoke(group);
            Transform _colseBtn = group.transform.Find("CloseButton");
            if (_colseBtn != null)
            {
                UIEventListener.Get(_colseBtn.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickClose);
            }
            _colseBtn = group.transform.Find("DesBtn");
            if (_colseBtn != null)
            {
                UIEventListener.Get(_colseBtn.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickDes);
            }
        }

        public static void OnClickClose(GameObject gameObject)
        {
            // Hides the panel stored at enable time, not the button's own parent object.
            Group.gameObject.SetActive(false);
        }

        private static void OnClickDes(GameObject go)
        {
            // Opens the "DesPanel" module with the "ActionEliteExtraRatio" text definition as its
            // argument.
            UIManager.ShowModule("DesPanel",TextDefined.GetInstance().GetDefinition("ActionEliteExtraRatio"));
        }
    }
}
