/*
 * Runs the pile-prize times panel's Awake and Init, then adds its own steps. Awake adds
 * UIPreviewLoader components to PersonTexture and TitleTexture, stores the PrefabMount and sets
 * the existing scroll view to lay out ActivityPilePrizeTimesItem prefabs vertically. Init then
 * calls SetUnitPaint, which loads both textures through those loaders, so Awake has to have run
 * before Init.
 */
using System;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Module;
using Dalnoro.Mount;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ActivityPilePrizeTimesPanel))]
    [AutoInitAndRelease]
    class HotActivityPilePrizeTimesPanel
    {
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        static void Awake(ActivityPilePrizeTimesPanel source)
        {
            __Hotfix_Awake.Invoke(source);
            source.transform.Find("PersonTexture").AddComponent<App.Loader.UIPreviewLoader>();
            source.transform.Find("TitleTexture").AddComponent<App.Loader.UIPreviewLoader>();

            ActivityPilePrizeTimesScrollView _scrollView = ClassPrivateTool.GetPrivateField(source, "_scrollView", null) as ActivityPilePrizeTimesScrollView;
            PrefabMount _prefabMount = source.GetComponent<PrefabMount>();
            ClassPrivateTool.SetPrivateField(source, "_prefabMount", _prefabMount);
            // The PrefabMount is stored first because ConfigScrollView takes its
            // ActivityPilePrizeTimesItem prefab.
            _scrollView.ConfigScrollView(_prefabMount.GetGameObject("ActivityPilePrizeTimesItem"), ArrangeDirection.VERTICAL);
            _scrollView.GetComponent<UIPanel>().addOrder = 3;
        }

        [ReplaceFunction]
        static void Init(ActivityPilePrizeTimesPanel source,ActivityInfo info)
        {
            __Hotfix_Init.Invoke(source, info);
            SetUnitPaint(source);
        }

        static void SetUnitPaint(ActivityPilePrizeTimesPanel source)
        {
            ActivityInfo info = ClassPrivateTool.GetPrivateField(source, "_activityInfo", null) as ActivityInfo;
            UnityEngine.Component _comp = source.transform.Find("PersonTexture");
            App.Loader.UIPreviewLoader _bgPreview = _comp.GetComponent <App.Loader.UIPreviewLoader>();
            App.Loader.UIPreviewLoader _titlePreview = ((UnityEngine.Component)source.transform.Find("TitleTexture")).GetComponent<App.Loader.UIPreviewLoader>();
            string unitImgIdStr;
            // The background image id comes from passHotData unitImgId as text. A missing or empty
            // value skips the background.
            if (info.definition.passHotData.TryGetValue("unitImgId", out unitImgIdStr) && !string.IsNullOrEmpty(unitImgIdStr))
            {
                // Convert.ToUInt32 throws on non-numeric or out-of-range text. An id of 0 leaves
                // the texture unloaded.
                uint unitImgId = System.Convert.ToUInt32(unitImgIdStr);
                if (unitImgId != 0)
                {
                    _bgPreview.Init("Preview/Activity", unitImgId);
                }
            }
            // The title image loads only when titleImgId is nonzero.
            if (info.definition.titleImgId != 0)
            {
                _titlePreview.Init("Preview/Activity", info.definition.titleImgId);
            }
        }

    }

}
