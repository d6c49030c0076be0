/*
 * Replaces the lifecycle methods of a tips panel with static versions that take the panel instance
 * as their first argument. Awake runs base setup and attaches a hotfix item to the "Extend" child.
 * Init loads the background, centres the panel, converts its argument into a HeroInfo and hands it
 * to that extend panel. Awake must run before Init, because Init reads the component Awake added.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.Property;
using Dalnoro.App.Loader;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.UI;

namespace Dalnoro.Hotfix {
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.HeroMainPanelTipsSkin))]
    class HotHeroMainPanelTipsSkin {

        [ReplaceFunction]
        static void Awake(Dalnoro.Module.HeroMainPanelTipsSkin source)
        {
            source.CallPrivateMethod("BaseAwake");
            source.maskClickClose = true;
            source.CallPrivateMethod("InitBg");
            // The hotfix item is named by the extend type's name, and Init later casts its panel
            // to that type.
            source.transform.Find("Extend").AddComponent<Dalnoro.Module.HotfixItem>().InitWithHotfixName(typeof(Dalnoro.Module.HeroMainTipsExtend).Name);
        }

        [ReplaceFunction]
        static void Init(Dalnoro.Module.HeroMainPanelTipsSkin source, object obj=null, bool isResume = false)
        {
            var loader = source.transform.GetComponent<UIDynamicLoader>();
            // Reuses an existing loader so that repeated Init calls don't add more loaders.
            if (loader == null)
            {
                loader = source.transform.AddComponent<UIDynamicLoader>();
            }
            loader.Init("Dynamic/Bg", DynamicBgFixedId.HeroMain, false, null);

            Vector3 localPos = source.transform.localPosition;
            // Only x and y are zeroed; z keeps its value.
            localPos.y = 0;
            localPos.x = 0;
            source.transform.localPosition = localPos;

            var extend = source.transform.Find("Extend").GetComponent<Dalnoro.Module.HotfixItem>().panel as Dalnoro.Module.HeroMainTipsExtend;
            // When obj matches none of the three types, including null, heroInfo stays null and
            // extend.Init receives null.
            HeroInfo heroInfo = null;
            if (obj is UnitDefinition)
            {
                UnitDefinition unitDef = obj as UnitDefinition;
                heroInfo = HeroInfo.CreateMaxValueInfo(unitDef.id, unitDef.rank);
            }
            if (obj is UnitActivationDefinition)
            {
                UnitActivationDefinition unitActivationDef = obj as UnitActivationDefinition;
                UnitDefinition unitDef = UnitDefined.GetInstance().GetUnitDefinition(unitActivationDef.unitId);
                // The activation's rank is used as the star value, with an extra 0 argument.
                byte star = unitActivationDef.rank;
                heroInfo = HeroInfo.CreateMaxValueInfo(unitDef.id, star, 0);
            }
            if (obj is HeroInfo)
            {
                heroInfo = obj as HeroInfo;
            }
            extend.Init(heroInfo);
        }
        [ReplaceFunction]
        static void OnEnable(Dalnoro.Module.HeroMainPanelTipsSkin source)
        {
            source.CallPrivateMethod("BaseOnEnable");
        }
        [ReplaceFunction]
        static void OnDisable(Dalnoro.Module.HeroMainPanelTipsSkin source)
        {
            source.CallPrivateMethod("BaseOnDisable");
            //根据具体面板逻辑，比如还有协程 定时器等 特定功能注销
            var showUpAction = source.GetPrivateField("_posCoroutine", typeof(BaseTipsSkin)) as Coroutine;
            if (showUpAction != null)
            {
                source.StopCoroutine(showUpAction);
            }
        }
    }
}
