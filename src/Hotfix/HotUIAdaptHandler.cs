/*
 * Adds or removes the "SceneBaseSprite" overlay under the UI root. The clear method destroys it.
 * The add method reactivates an existing overlay, or builds one from AssetManager's private
 * _uiBaseAssets prefab list. When IsNoHight is set, a new overlay's panel is drawn above other
 * panels, and its Top and Bottom parts are placed at plus and minus half of MaxHight.
 */
using UnityEngine;

using Qingame.Utils;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using wxb;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(UIAdaptHandler))]
    class HotUIAdaptHandler
    {
        static public int MaxHight = 790; //最大裁剪高度
        static public float MaxScreenRatio = 1.6202532f; //判断刘海屏幕的判断标准
        static public bool IsNoHight = true; //视屏有裁剪 有的手机最上面几乎都是霓虹灯 有的手机边缘有弧度  这样导致底图上下取到霓虹灯会显示不出来 这时会把图进行变小一定的尺寸 以保证图上下都看的到

        public static void HotfixClearMask()
        {
            // Does nothing when there is no UI root or no overlay.
            if (UIManager.root != null)
            {
                Transform oldChild = UIManager.root.transform.Find("SceneBaseSprite");

                if (oldChild is object)
                {
                    UnityEngine.Object.Destroy(oldChild.gameObject);
                }

            }
            
        }

        public static void HotfixAddMask()
        {
            if (UIManager.root == null)
                return;
           // The overlay is found by name, and a new one gets this name below, so later calls
           // reuse it instead of adding another.
           Transform ui = UIManager.root.transform.Find("SceneBaseSprite");

           
            if (ui == null)
            {
                // The prefab list comes from a non-public static field on AssetManager. Nothing is
                // added when the prefab is not found.
                GameObject singleUiBasePrefab = AssetManager.GetUIBasePrefab(ClassPrivateTool.GetStaticNoPublicField(typeof(AssetManager), "_uiBaseAssets") as UnityEngine.Object[], "SceneBaseSprite");
                if (null != singleUiBasePrefab)
                {
                    var OPsceneBaseSprite = NGUITools.AddChild(UIManager.root, singleUiBasePrefab);
                    OPsceneBaseSprite.name = "SceneBaseSprite";
                    if (IsNoHight)
                    {
                        Transform panel = OPsceneBaseSprite.transform.Find("Panel");
                        if (panel is object)
                        {
                            // A high depth and sorting order draw the overlay above the regular UI
                            // panels.
                            panel.GetComponent<UIPanel>().depth = 1000;
                            panel.GetComponent<UIPanel>().sortingOrder = 10000;
                            Transform Top = panel.transform.Find("Top");
                            Transform Bottom = panel.transform.Find("Bottom");

                            if (Top is object)
                            {
                                // MaxHight / 2 is integer division: 790 / 2 = 395, so Top sits at
                                // y 395 and Bottom at y -395.
                                Top.transform.localPosition = new Vector3(0, MaxHight / 2, 0);
                            }
                            if (Bottom is object)
                            {
                                Bottom.transform.localPosition = new Vector3(0, -MaxHight / 2, 0);
                            }
                        }
                    }
                    // The overlay and its children are moved to the UI layer so UI cameras render
                    // it.
                    TransformUtil.SetLayer(OPsceneBaseSprite, LayerId.UI);
                }
            }
            else
            {
                ui.gameObject.SetActive(true);
            }
        }
    }
}
