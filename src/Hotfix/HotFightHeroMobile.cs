/*
 * Hooks FightHeroMobile.SetXIndex so that, after the original runs, the hero's unit object gets an
 * aura effect holder and a faeries model under named child objects. SetAuraEffect reads the aura
 * ids that HotFightPerloadManager.SetAuraEffect stored under "auraEffect" in the hero's
 * emptyHotObject. It passes them to a FightHeroMobileAuraEffect hosted in a HotfixItem. SetFaeries
 * creates or reuses a "Faeries" holder and instantiates the faeries prefab from the asset cache.
 * ClearFaeries plays a short effect at the faeries position and switches the holder's children
 * off.
 */
using Dalnoro.App.Loader;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;

using LogUtil = Qingame.Utils.LogUtil;
using TransformUtil = Qingame.Utils.TransformUtil;
using Dalnoro.App.Faeries;
using Dalnoro.App.Effect;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightHeroMobile))]
    class HotFightHeroMobile
    {
        static wxb.Hotfix __Hotfix_SetXIndex;

        [wxb.ReplaceFunction]
        static void SetXIndex(FightHeroMobile mobile, byte place)
        {
            __Hotfix_SetXIndex.Invoke(mobile, place);
            // Attachments are made only when the mobile has exactly one child; with none or
            // several, nothing is added.
            if (mobile.transform.childCount == 1 && mobile.transform.GetChild(0) != null)  //prefab绑在[0]
            {
                var unit = mobile.transform.GetChild(0).gameObject;
                if (unit != null)
                {
                    SetAuraEffect(mobile, unit);
                    SetFaeries(mobile, unit);
                }
            }
        }

        /// <summary>
        /// 清理仙灵
        /// </summary>
        public static void ClearFaeries(FightHeroMobile mobile)
        {
            if (mobile.transform.childCount == 1 && mobile.transform.GetChild(0) != null)
            {
                var unit = mobile.transform.GetChild(0).gameObject;
                if (unit != null)
                {
                    var tran = unit.transform.Find("Faeries");
                    if (tran != null && tran.childCount > 0)
                    {
                        // A half-second effect definition is built on the spot and played at the
                        // first faeries child's world position on the surface layer, before the
                        // holder's children are deactivated.
                        SkillEffectDefinition config = new SkillEffectDefinition();
                        config.duration = 0.5f;
                        config.resId = 5;
                        FightEffectManager.PlayNormalEffect(LayerId.Surface, tran.GetChild(0).position, config, null, 1951, 0.7f, null, false);
                        NGUITools.SetActiveChildren(tran.gameObject, false);
                    }
                }
            }
        }

        static void SetFaeries(FightHeroMobile mobile, GameObject unit)
        {
            if (mobile.heroInfo != null)
            {
                uint faeriesId = FaeriesManager.GetOtherHeroFaeriesId(mobile.heroInfo);
                var tran = unit.transform.Find("Faeries");
                // The holder is created only when the id is not 1. For id 1 with no existing
                // holder, tran stays null and nothing is placed.
                if (tran == null && faeriesId != 1)
                {
                    // The new holder is parented to the unit with the unit's layer, zero local
                    // rotation and a fixed local offset.
                    tran = new GameObject().transform;
                    TransformUtil.SetParentAndLayer(unit, tran.gameObject);
                    tran.transform.localEulerAngles = Vector3.zero;
                    tran.name = "Faeries";
                    tran.localPosition = new Vector3(-1.03f, 2.38f, 0);
                }
                if (tran == null)
                {
                    return;
                }

                FaeriesDefinition faeriesDef = null;
                // Id 0 skips the definition lookup. In that case, as when the lookup returns null,
                // the holder's first child (if any) is destroyed and nothing new is placed.
                if (faeriesId != 0)
                {
                    faeriesDef = FaeriesDefined.GetInstance().GetFaeriesDef(faeriesId);
                }
                if (faeriesDef == null)
                {
                    if (tran.childCount > 0)
                    {
                        GameObject.DestroyImmediate(tran.GetChild(0).gameObject);
                    }
                }
                else
                {
                    // The model is parented to the holder with zero local rotation. It is then
                    // pushed 0.1 along local z: toward positive z when its resulting world yaw is
                    // exactly 180, and toward negative z otherwise.
                    var model = AssetManager.prefabLoader.GetCacheInstantiate("Unit", faeriesDef.model);
                    if (model != null)
                    {
                        isFaeries = true;
                        TransformUtil.SetParentAndLayer(tran.gameObject, model);
                        model.transform.localEulerAngles = Vector3.zero;
                        model.SetActive(true);
                        if (model.transform.eulerAngles.y == 180)
                        {
                            model.transform.localPosition = new Vector3(0, 0, 0.1f);
                        }
                        else
                        {
                            model.transform.localPosition = new Vector3(0, 0, -0.1f);
                        }
                        model.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// A static flag shared by all mobiles, set to true by SetFaeries whenever a faeries model
        /// is placed; nothing in this class sets it back to false.
        /// </summary>
        public static bool isFaeries;

        static void SetAuraEffect(FightHeroMobile mobile, GameObject unit)
        {
            var tran = unit.transform.Find("AuraEffect");
            object auraValue;
            // Aura ids arrive as a List<uint> under the "auraEffect" key. A missing key, another
            // value type or an empty list adds nothing.
            if (mobile.heroInfo != null && mobile.heroInfo.emptyHotObject != null && mobile.heroInfo.emptyHotObject.TryGetValue("auraEffect", out auraValue))
            {
                var auraIds = auraValue as System.Collections.Generic.List<uint>;
                if (auraIds != null && auraIds.Count > 0)
                {
                    HotfixItem hotfix = null;
                    // The first call creates the "AuraEffect" holder and a HotfixItem hosting
                    // FightHeroMobileAuraEffect. Later calls reuse that holder's HotfixItem, so
                    // Init runs again with the current ids instead of stacking holders.
                    if (tran == null)
                    {
                        tran = new GameObject().transform;
                        TransformUtil.SetParentAndLayer(unit, tran.gameObject);
                        tran.transform.localEulerAngles = Vector3.zero;
                        tran.name = "AuraEffect";
                        hotfix = tran.AddComponent<HotfixItem>();
                        hotfix.InitWithHotfixName(typeof(FightHeroMobileAuraEffect).Name);
                    }
                    else
                    {
                        hotfix = tran.GetComponent<HotfixItem>();
                    }
                    FightHeroMobileAuraEffect fightHeroMobileAuraEffect = hotfix.panel as FightHeroMobileAuraEffect;
                    if (null != fightHeroMobileAuraEffect)
                    {
                        fightHeroMobileAuraEffect.Init(mobile, auraIds);
                    }
                }
            }
        }


    }
}
