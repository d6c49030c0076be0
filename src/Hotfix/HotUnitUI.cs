/*
 * Hooks UnitUI so Spine models shown in the UI render with a clip-aware shader. Start runs the
 * original Start first. Then, when a parent UIData sets UnitUITry to 1, it swaps a non-clipping
 * _panel for the nearest SoftClip panel above it and rebuilds the material through RefreshUI.
 * Start also hides child objects named Shadow. RefreshUI copies the skeleton's first atlas
 * material, switches the copy to the Qingame/SpineUI shader, writes the panel's clip rectangle
 * into _ClipRange0 and installs the copy as an override for that material.
 */
using Spine.Unity;
using Dalnoro.App.Property;
using Dalnoro.App.Utils;
using Dalnoro.Mount;
using wxb;
using Dalnoro.App.Unit;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(UnitUI))]
    class HotUnitUI
    {
        private static wxb.Hotfix __Hotfix_Start;

        [ReplaceFunction]
        static void Start(UnitUI uI)
        {
            __Hotfix_Start.Invoke(uI);
            var data=uI.GetComponentInParent<UIData>();
            if (data != null)
            {
                // Exact float comparison: only a stored 1 opts in, and the default 0 or any other
                // value leaves the panel as it is.
                if (data.GetValueByKey("UnitUITry", 0f) == 1f)
                {
                    var p =uI.GetPrivateField("_panel") as UIPanel;
                    if (p != null)
                    {
                        if (p.clipping != UIDrawCall.Clipping.SoftClip)
                        {
                            if (p.parent != null)
                            {
                                // The search starts at the panel's parent, so p itself is not
                                // found again.
                                var ps = p.parent.GetComponentInParent<UIPanel>();
                                if (ps != null)
                                {
                                    if (ps.clipping == UIDrawCall.Clipping.SoftClip)
                                    {
                                        uI.SetPrivateField("_panel", ps);
                                        // Rebuilds the material so that it takes the clip range of
                                        // the newly chosen panel.
                                        RefreshUI(uI);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            var go = uI.transform.Find("Shadow");
            if (go != null)
            {
                go.gameObject.SetActive(false);
            }
            // Also hides a child named "Shadow " with a trailing space, because Find matches child
            // names exactly.
            go = uI.transform.Find("Shadow ");
            if (go != null)
            {
                go.gameObject.SetActive(false);
            }
        }
        [ReplaceFunction]
        static void RefreshUI(UnitUI uI)
        {
            Renderer renderder = uI.GetPrivateField("_render") as Renderer;
            SkeletonRenderer skeletonRenderer = uI.GetPrivateField("_skeletonRenderer") as SkeletonRenderer;
            if (renderder != null && skeletonRenderer != null)
            {
                // Only the first atlas and its first material are overridden; an empty array at
                // either level skips the override entirely.
                AtlasAsset[] atlasAssets = skeletonRenderer.skeletonDataAsset.atlasAssets;
                if (atlasAssets.Length != 0)
                {
                    if (atlasAssets[0].materials.Length != 0)
                    {
                        // Works on a copy, so the shared atlas material keeps its own shader.
                        UnityEngine.Material material = new UnityEngine.Material(atlasAssets[0].materials[0]);
                        material.shader = AssemblyManager.GetShader("Qingame/SpineUI");
                        int nameID = UnityEngine.Shader.PropertyToID("_ClipRange0");
                        UIPanel clipPanel = uI.GetPrivateField("_panel") as UIPanel;
                        if (clipPanel && clipPanel.clipping == UIDrawCall.Clipping.SoftClip)
                        {
                            // worldCorners index 0 is bottom-left and index 2 is top-right, giving
                            // (xMin, yMin, xMax, yMax). For example, corners (-1, -0.5) and (1,
                            // 0.5) give (-1, -0.5, 1, 0.5).
                            UnityEngine.Vector3 bottomLeft = clipPanel.worldCorners[0];
                            UnityEngine.Vector3 topRight = clipPanel.worldCorners[2];
                            Vector4 value = new Vector4(bottomLeft.x, bottomLeft.y, topRight.x, topRight.y);
                            material.SetVector(nameID, value);
                        }
                        // Keyed by the original material, so a second call replaces the earlier
                        // copy instead of adding another. Without SoftClip, the copy is installed
                        // with no clip range written.
                        skeletonRenderer.CustomMaterialOverride[atlasAssets[0].materials[0]] = material;
                    }
                }
            }
        }
    }
}
