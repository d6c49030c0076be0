/*
 * Adjusts activity toolbar buttons. The red-dot widget is shown with the activity id alongside its
 * NotifyInfo. Init runs the original Init only for activities whose open range is Main or for a
 * null info. After that it may hide the button during fights, swap in an icon from the parent's
 * TextureMount, and attach a HotfixItem running ActivityTourLeftTime or ActivityButtonTimeShow on
 * LeftLabel.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Mount;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.ToolActivityButtonsInfo))]
    internal class HotToolActivityButtonsInfo
    {
        /// <summary>
        /// Handle to the original Init, invoked with the same instance and info.
        /// </summary>
        static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        static void ShowRedNotify(Module.ToolActivityButtonsInfo source, GameObject target, int type, string typeName = "NotifyRoundTip", int posX = 20, int posY = 22)
        {
            NotifyInfo info = new NotifyInfo();
            info.attachObject = target;
            info.offsetX = posX;
            info.offsetY = posY;
            info.type = type;
            // The widget name is target.name followed by the type number, e.g. "Btn" and 3 give
            // "Btn3".
            UIManager.ShowWidget("NotifyRoundTip", target.name + info.type, new object[] { source.activityInfo.id, info });
        }

        [ReplaceFunction]
        public static void Init(Module.ToolActivityButtonsInfo source, ActivityInfo info)
        {
            // A null info gets through this check and is still passed to the original Init.
            if (info != null && HotActivityManager.HotfixNotNarrowActivityOpenRange(info.definition) != OpenRangeType.Main)
            {
                return;
            }

            // Runs before the adjustments below, so they can override what it set, such as the
            // button's active state.
            __Hotfix_Init.Invoke(source, info);
            if (info == null)
            {
                return;
            }

            // When isBattleShow is present and converts to false, the button is hidden while
            // HotToolActivityBar.IsFight holds; without the key the button keeps its state.
            if (info.definition.passHotData.TryGetValue("isBattleShow", out string value) && !value.ToBool() && HotToolActivityBar.IsFight)
            {
                source.button.gameObject.SetActive(false);
            }

            //添加热更活动使用的图标
            if (info != null && info.definition != null && info.definition.iconId != 0 && source.button.transform.parent != null)
            {

                // The texture is looked up by iconId as decimal text, e.g. 1203 gives "1203". A
                // missing Icon child, UITexture, TextureMount or texture keeps the current icon.
                UnityEngine.Transform iconTf = source.button.transform.Find("Icon");
                if (iconTf != null)
                {
                    UITexture tex = iconTf.GetComponent<UITexture>();
                    if ( tex != null)
                    {
                        TextureMount tm = source.button.transform.parent.GetComponent<TextureMount>();
                        if (tm != null)
                        {
                            Texture2D texture = tm.GetTexture(info.definition.iconId.ToString());
                            if (texture != null)
                            {
                                tex.mainTexture = texture;
                            }
                        }
                    }
                }
            }
            
            if(info.definition.type == HotfixActivityType.Tour)
            {
                // Only active buttons get the component, so a button hidden by the battle check is
                // skipped.
                if(source.button.gameObject.activeSelf)
                {
                    var lefttimetransform=source.button.transform.Find("LeftLabel");
                    if(lefttimetransform!=null)
                    {
                        // The HotfixItem and its hot panel are created once; later Init calls
                        // reuse them and only pass the new info.
                        var item=lefttimetransform.GetComponent<HotfixItem>();
                        if(item==null)
                        {
                            item= lefttimetransform.AddComponent<HotfixItem>();
                        }
                        if(item.panel==null)
                        {
                            item.InitWithHotfixName(typeof(ActivityTourLeftTime).Name);
                        }
                        (item.panel as ActivityTourLeftTime).Init(info);
                    }
                }

            }

            // Same setup as the Tour branch, using ActivityButtonTimeShow for subType "cat".
            if(info.definition.subType=="cat")
            {
                if(source.button.gameObject.activeSelf)
                {
                    var lefttimetransform=source.button.transform.Find("LeftLabel");
                    if(lefttimetransform!=null)
                    {
                        var item=lefttimetransform.GetComponent<HotfixItem>();
                        if(item==null)
                        {
                            item= lefttimetransform.AddComponent<HotfixItem>();
                        }
                        if(item.panel==null)
                        {
                            item.InitWithHotfixName(typeof(ActivityButtonTimeShow).Name);
                        }
                        (item.panel as ActivityButtonTimeShow).Init(info);
                    }
                }
            }
        }
    }
}
