/*
 * Replaces methods of ActivityPayPrizePanel through the wxb hotfix attributes. Awake adds preview
 * loaders for a person image and a title image and sets up the reward scroll view with the item
 * prefab. Refresh draws the description and both images. The panel being shown is kept in a static
 * field between OnEnable and OnDisable, so pay-amount events and list updates can re-run Init on
 * it.
 */
#pragma warning disable

namespace Dalnoro.Module
{
    using UnityEngine;
    using System;
    using wxb;
    using Dalnoro.App.Activity;
    using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.Loader;
using Dalnoro.App.Cache;
using UnityObject = UnityEngine.Object;
    using Dalnoro.Mount;

    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityPayPrizePanel))]
    class HotActivityPayPrizePanel
    {
        static wxb.Hotfix __Hotfix_Awake = null;
        static wxb.Hotfix __Hotfix_Refresh = null;
        static wxb.Hotfix __Hotfix_OnEnable = null;
        static wxb.Hotfix __Hotfix_OnDisable = null;

        /// <summary>
        /// The preview loaders added here are fetched again by SetUnitAndTitle, so this must run
        /// before any Refresh. The scroll view takes its item prefab from this panel's PrefabMount
        /// under the key "ActivityPayPrizeItem".
        /// </summary>
        [ReplaceFunction]
        static void Awake(ActivityPayPrizePanel source)
        {
            __Hotfix_Awake.Invoke(source);
            source.transform.Find("PersonTexture").AddComponent<UIPreviewLoader>();
            source.transform.Find("TitleTexture").AddComponent<UIPreviewLoader>();
            ActivityPayPrizeSv _sv = ClassPrivateTool.GetPrivateField(source, "_sv", null) as ActivityPayPrizeSv;
            PrefabMount a = source.GetComponent<PrefabMount>();
            _sv.ConfigScrollView(a.GetGameObject("ActivityPayPrizeItem"), Dalnoro.App.UI.ArrangeDirection.Vertical, 928, 135, 0, 1, false);
            _sv.GetComponent<UIPanel>().addOrder = 3; //修改紫色边框遮挡
        }

        [ReplaceFunction]
        static void Refresh(ActivityPayPrizePanel source)
        {
            UILabel _rechargeLabel = ClassPrivateTool.GetPrivateField(source, "_rechargeLabel", null) as UILabel;
            _rechargeLabel.text = LangDefined.GetText(source.activityInfo.definition.des);
            SetUnitAndTitle(source);
        }

        /// <summary>
        /// Only one panel is tracked. Enabling a second panel replaces the first, and disabling
        /// either clears it.
        /// </summary>
        static ActivityPayPrizePanel panel;
        [ReplaceFunction]
        static void OnEnable(ActivityPayPrizePanel source)
        {
            panel = source;
            __Hotfix_OnEnable.Invoke(source);
            ActivityManager.OnPayAmountEvent += OnPayAmountEvent;
        }

        [ReplaceFunction]
        static void OnDisable(ActivityPayPrizePanel source)
        {
            __Hotfix_OnDisable.Invoke(source);
            ActivityManager.OnPayAmountEvent -= OnPayAmountEvent;
            panel = null;
        }

        [ReplaceFunction]
        static void OnServicePushActivityChange(ActivityPayPrizePanel source, uint id, bool flag)
        {
            if (id == source.activityInfo.id)
            {
                source.Init(source.activityInfo);
            }
        }

        [ReplaceFunction]
        static void OnGetActivityListInfo(ActivityPayPrizePanel source)
        {
            // Unity's object test, so a null or destroyed panel is skipped.
            if (panel)
            {
                panel.Init(panel.activityInfo);
            }
        }

        private static void OnPayAmountEvent(int num)
        {
            if (panel)
            {
                panel.Init(panel.activityInfo);
            }
        }

        /// <summary>
        /// The person image needs a non-zero numeric "unitImgId" in passHotData, and the title
        /// image needs a non-zero titleImgId. Otherwise the loaders are left as they were.
        /// </summary>
        private static void SetUnitAndTitle(ActivityPayPrizePanel source)
        {
            ActivityInfo _activityInfo = ClassPrivateTool.GetPrivateField(source, "_activityInfo", null) as ActivityInfo;
            UIPreviewLoader _person = source.transform.Find("PersonTexture").GetComponent<UIPreviewLoader>();
            UIPreviewLoader _title = source.transform.Find("TitleTexture").GetComponent<UIPreviewLoader>();
            string unitImgIdStr;
            if (_activityInfo.definition.passHotData.TryGetValue("unitImgId", out unitImgIdStr) && !string.IsNullOrEmpty(unitImgIdStr))
            {
                uint unitImgId = Convert.ToUInt32(unitImgIdStr);
                if (unitImgId != 0)
                {
                    _person.Init("Preview/Activity", unitImgId);
                }
            }
            if (_activityInfo.definition.titleImgId != 0)
            {
                _title.Init("Preview/Activity", _activityInfo.definition.titleImgId);
            }
        }
    }
}
