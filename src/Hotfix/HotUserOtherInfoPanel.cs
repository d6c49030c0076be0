/*
 * Replaces the panel that shows another player's info. Awake runs the base setup and keeps the
 * mask from closing the panel. Init unpacks the open argument and hands the parsed values to a
 * UserOtherInfoPanelExtend component on the Extend child, creating and initializing that component
 * on first use. OnEnable and OnDisable add and remove the panel's formation group in
 * HotFriendInfoFormationGroup.allowClickHeros, so the group is listed while the panel is enabled.
 */
using Qingame.Sproto;
using System;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(UserOtherInfoPanel))]
    class HotUserOtherInfoPanel
    {
        [ReplaceFunction()]
        public static new void Awake(UserOtherInfoPanel pannel)
        {
            ClassPrivateTool.CallPrivateMethod(pannel, "BaseAwake");
            // With maskClickClose off, clicking the background mask does not close the panel.
            pannel.maskClickClose = false;
        }

        /// <summary>
        /// obj is either a UserInfo or an object[] of {UserInfo, bool hideGeneral, int or int[]
        /// lineId, byte lineType, byte openType}. Trailing entries may be left out, and an entry of
        /// the wrong type keeps its default; for example {info, true, 3} gives isHideGeneral true
        /// and lineId {3}. Without a UserInfo nothing is shown.
        /// </summary>
        [ReplaceFunction()]
        public static new void Init(UserOtherInfoPanel pannel, object obj = null, bool isResume = false)
        {
            UserInfo userOtherInfo = null;
            bool isHideGeneral = false;
            int[] lineId = null;
            byte lineType = 0;
            byte openType = 0;
            if (obj != null)
            {
                if (obj is UserInfo)
                {
                    userOtherInfo = obj as UserInfo;
                }
                else if (obj is object[])
                {
                    object[] args = obj as object[];
                    userOtherInfo = args[0] as UserInfo;
                    if (args.Length >= 2 && (args[1] is bool))
                    {
                        isHideGeneral = (bool)args[1];
                    }
                    if (args.Length >= 3)
                    {
                        if (args[2] is int)
                        {
                            lineId = new int[] { (int)args[2] };
                        }
                        else if (args[2] is int[])
                        {
                            lineId = args[2] as int[];
                        }
                    }
                    if (args.Length >= 4 && (args[3] is byte))
                    {
                        lineType = (byte)args[3];
                    }
                    if (args.Length >= 5 && (args[4] is byte))
                    {
                        openType = (byte)args[4];
                    }
                }
            }
            if (userOtherInfo != null)
            {
                var extend = pannel.transform.Find("Extend");
                var hotItem = extend.GetComponent<HotfixItem>();
                if (hotItem == null)
                {
                    hotItem = extend.AddComponent<HotfixItem>();
                }
                // The extend panel is created once per component; later Init calls reuse it and
                // just pass the new data.
                if (hotItem.panel == null)
                {
                    hotItem.InitWithHotfixName(typeof(UserOtherInfoPanelExtend).Name);
                }
                (hotItem.panel as UserOtherInfoPanelExtend).Init(userOtherInfo, isHideGeneral, lineId, lineType, openType);
            }
        }

        [ReplaceFunction()]
        public static new void OnEnable(UserOtherInfoPanel pannel)
        {
            var _formationGroup = ClassPrivateTool.GetPrivateField(pannel, "_formationGroup", null) as FriendInfoFormationGroup;
            // The Contains check keeps the group from being added twice if OnEnable runs again
            // without an OnDisable in between.
            if (!HotFriendInfoFormationGroup.allowClickHeros.Contains(_formationGroup))
            {
                HotFriendInfoFormationGroup.allowClickHeros.Add(_formationGroup);
            }
        }

        [ReplaceFunction()]
        public static new void OnDisable(UserOtherInfoPanel pannel)
        {
            var _formationGroup = ClassPrivateTool.GetPrivateField(pannel, "_formationGroup", null) as FriendInfoFormationGroup;
            if (HotFriendInfoFormationGroup.allowClickHeros.Contains(_formationGroup))
            {
                HotFriendInfoFormationGroup.allowClickHeros.Remove(_formationGroup);
            }
        }
    }
}
