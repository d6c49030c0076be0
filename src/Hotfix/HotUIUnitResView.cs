/*
 * Replaces methods of UIUnitResView so that its unit model can be tinted dark or shown in normal
 * colors. SetGray stores the flag on a UIUnitResViewExtends component on the view's transform and
 * recolors the Spine skeleton of the current _unit straight away. OnModelComplete installs a newly
 * loaded model into the view's private fields and then reapplies that stored flag. Because of
 * this, a gray state set before the model finished loading still takes effect once the model
 * arrives.
 */
using Qingame.Utils;
using Spine.Unity;
using Dalnoro.App.Unit;
using Dalnoro.App.Utils;
using Dalnoro.Module;
using wxb;
using Dalnoro.App.Util;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(UIUnitResView))]
    public static class HotUIUnitResView
    {
        private static wxb.Hotfix __Hotfix_OnModelComplete;

        /// <summary>
        /// Gets or creates the extension component first, so the flag is kept even when no model is
        /// loaded yet. The tint is then read back through ude.GetGray() rather than taken from v.
        /// </summary>
        public static void SetGray(this UIUnitResView source, bool v)
        {
            UIUnitResViewExtends ude = HotfixUIUtil.GetOrAddHotfixItemComponent<UIUnitResViewExtends>(source.transform);
            ude.SetGray(v);
            var unit= source.GetPrivateField("_unit");
            if (unit != null && unit is UnityEngine.GameObject)
            {
                var go = unit as UnityEngine.GameObject;
                if (go != null)
                {
                    var anim = go.GetComponentInChildren<SkeletonAnimation>();
                    if (anim != null)
                    {
                        anim.Skeleton.SetColor(ude.GetGray()?dark:UnityEngine.Color.white);
                    }
                }
            }
        }
        /// <summary>
        /// Near-black opaque tint used on the skeleton while gray; white restores the skeleton's
        /// normal colors.
        /// </summary>
        public static UnityEngine.Color dark = new UnityEngine.Color(0.1f, 0.1f, 0.1f, 1f);
        [ReplaceFunction]
        private static void OnModelComplete(UIUnitResView source, UnityEngine.GameObject go)
        {
            // Takes go as the view's _unit and clears _prefabFilp, then parents the model under
            // _modelContainer and sets its layer before activating it.
            source.SetPrivateField("_prefabFilp", null);
            source.SetPrivateField("_unit", go);
            UnityEngine.GameObject modelContainer = source.GetPrivateField("_modelContainer") as UnityEngine.GameObject;
            UnityEngine.GameObject unitObject = source.GetPrivateField("_unit") as UnityEngine.GameObject;
            TransformUtil.SetParentAndLayer(modelContainer, unitObject);
            unitObject.SetActive(true);
            // _localScale is unboxed as a float, so the field must hold a float; it is applied
            // uniformly on all three axes.
            float scale = (float)source.GetPrivateField("_localScale");
            unitObject.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
            // Caches every Renderer under the model in _unitPs, inactive ones included, because of
            // the true argument.
            source.SetPrivateField("_unitPs", unitObject.GetComponentsInChildren<UnityEngine.Renderer>(true));
            SkeletonAnimation skeleton = go.GetComponentInChildren<SkeletonAnimation>();
            // The idle loop is played on track 0 only when the skeleton has an animation named
            // idle, so models without one keep their default pose.
            if (skeleton != null && skeleton.state != null && AnimationUtil.IsHasAnim(skeleton, "idle"))
            {
                skeleton.state.SetAnimation(0, "idle", true);
            }
            if (source.isHideShow)
            {
                unitObject.AddComponent<UnitUI>();
            }
            // Runs the view's ResetModelSort only after _unitPs has been filled.
            ClassPrivateTool.CallPrivateMethod(source, "ResetModelSort");
            // Uses Get rather than GetOrAdd, so the tint is reapplied only if SetGray was called
            // on this view before; otherwise the model keeps its loaded colors.
            var h= source.transform.GetHotfixItemComponent<UIUnitResViewExtends>();
            if(h!=null&&unitObject!=null)
            {
                var anim = unitObject.GetComponentInChildren<SkeletonAnimation>();
                if (anim != null)
                {
                    anim.Skeleton.SetColor(h.GetGray() ? dark : UnityEngine.Color.white);
                }
            }
        }
    }
}
