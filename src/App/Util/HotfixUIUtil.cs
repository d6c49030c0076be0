/*
 * UI helpers that bind script panels through HotfixItem components, map slot indexes, time
 * typewriter text, and show titles, honors and property names. A Transform may carry several
 * HotfixItem components, each bound to one panel type by name; GetOrAdd reuses a matching one
 * before adding another. The pet, title and honor helpers toggle nodes and delegate to
 * App.UI.UIUtil. GetPropertyName handles two property types itself and passes the rest on.
 */
using hot;
using Qingame.Collections;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Util;

namespace Dalnoro.App.Util
{
    public static class HotfixUIUtil
    {
        /// <summary>
        /// Only the first HotfixItem is inspected: it is reused when unbound or bound to T's name,
        /// and otherwise a new component is added. InitWithHotfixName runs in both cases, so an
        /// already bound item is initialized again; GetOrAddHotfixItemComponent avoids that. The
        /// result is null when the panel is not a T.
        /// </summary>
        public static T AddHotfixItemComponent<T>(this Transform transform) where T : Hotfix.IGameHotFixItemInterface
        {
            var hotfix = transform.GetComponent<HotfixItem>();

            if (hotfix == null || (!string.IsNullOrEmpty(hotfix.hotfixName) && hotfix.hotfixName != typeof(T).Name))
            {
                hotfix = transform.AddComponent<HotfixItem>();
            }

            hotfix.InitWithHotfixName(typeof(T).Name);

            return hotfix.panel as T;
        }

        public static T GetHotfixItemComponent<T>(this Transform transform) where T : Hotfix.IGameHotFixItemInterface
        {
            // Scans every HotfixItem on the transform and returns the first panel that is a T, or
            // null.
            var hotfixs = transform.GetComponents<HotfixItem>();
            for(var i = 0; i < hotfixs.Length; i++)
            {
                if(hotfixs[i].panel as T != null)
                {
                    return hotfixs[i].panel as T;
                }
            }
            return default(T);
        }
        
        public static T GetOrAddHotfixItemComponent<T>(this Transform transform) where T : Hotfix.IGameHotFixItemInterface
        {
            var t = GetHotfixItemComponent<T>(transform);
            if (t != null)
            {
                return t;
            }
            
            return AddHotfixItemComponent<T>(transform);
        }

        /// <summary>
        /// UI positions 0 and 1 map to cells 1 and 2; later positions jump ahead by 9, so UI 2
        /// gives cell 11 and UI 3 gives cell 12.
        /// </summary>
        public static int GetCellIndexByUIIndex(int i)
        {
            var cellIndex = 0;
            if (i < 2)
            {
                cellIndex = i + 1;
            }
            else
            {
                cellIndex = i + 11 - 2;
            }

            return cellIndex;
        }

        public static int GetUIIndexByCellIndex(int cellIndex)
        {
            // Inverse of GetCellIndexByUIIndex: cell 12 gives 12 - 11 + 2 = 3.
            if (cellIndex <= 2)
            {
                return cellIndex - 1;
            }
            else
            {
                return cellIndex - 11 + 2;
            }
        }

        /// <summary>
        /// -1 marks no pending callback; resetting to it makes a second call do nothing.
        /// </summary>
        public static void RemoveTickTimeOutTime(ref int callbackId)
        {
            if (callbackId != -1)
            {
                Tick.RemoveTimeoutInvoke(callbackId);
                callbackId = -1;
            }
        }

        /// <summary>
        /// Sums the delays a TypewriterEffect spends on the label's processed text, plus its
        /// fade-in time, to give the total play time in seconds.
        /// </summary>
        public static float GetTypewriterEffectAllTime(TypewriterEffect typewriterEffect)
        {
            //参考原脚本
            UILabel label = typewriterEffect.GetComponent<UILabel>();
            string textString = label.processedText;
            int textLength = textString.Length;

            int currentOffset = 0;
            float total = 0f;
            // Each pass uses up one visible character: encoding symbols are skipped first when the
            // label supports them, then one more character is taken.
            while (currentOffset < textLength)
            {
                int first = currentOffset;
                if (label.supportEncoding)
                {
                    while (NGUIText.ParseSymbol(textString, ref currentOffset)) { }
                }
                currentOffset++;

                // Reached when symbols ran to the end of the text, so they add no delay.
                if (currentOffset > textLength)
                {
                    break;
                }
                float charDelay = 1f / typewriterEffect.charsPerSecond;
                char illegal = first < textLength ? textString[first] : '\n';
                if (illegal == '\n')
                {
                    charDelay += typewriterEffect.delayOnNewLine;
                }else
                if (first + 1 == textLength || textString[first + 1] <= ' ')
                {
                    // Punctuation adds delay only when it ends the text or is followed by a space
                    // or control character. Example: "Hi." at 20 characters per second gives 3 ×
                    // 0.05 plus one delayOnPeriod for the final dot.
                    if (illegal == '.')
                    {
                        if (first + 2 < textLength && textString[first + 1] == '.' && textString[first + 2] == '.')
                        {
                            charDelay += typewriterEffect.delayOnPeriod * 3f;
                            first += 2;
                        }
                        else
                        {
                            charDelay += typewriterEffect.delayOnPeriod;
                        }
                    }
                    else if (illegal == '!' || illegal == '?')
                    {
                        charDelay += typewriterEffect.delayOnPeriod;
                    }
                }
                total += charDelay;
            }
            // The fade-in is added once for the whole text.
            if (typewriterEffect.fadeInTime != 0f)
            {
                total += typewriterEffect.fadeInTime;
            }

            return total;
        }

        /// <summary>
        /// Looks up the newer pet record by the old record's uid and forwards it; a null pet clears
        /// the display.
        /// </summary>
        public static void AddPetDependExpendOld(Transform tr, PetInfo petInfo, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
        {
            if (petInfo == null)
            {
                AddPetDependExpend(tr, null, pivot);
                return;
            }
            
            var newPetInfo = PetNewManager.GetPetInfoByUid(petInfo.uid);
            AddPetDependExpend(tr, newPetInfo, pivot);
        }
        
        public static void AddPetDependExpend(Transform tr, PetNewInfo petInfo, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
        {
            // The panel is created only when the HotfixItem is not yet bound to PetDependExpend,
            // so repeated calls refresh the same panel.
            var hotfixItem = tr.GetOrAddHComponent<HotfixItem>();
            var panel = hotfixItem.panel as PetDependExpend;
            if (panel == null)
            {
                hotfixItem.InitWithHotfixName(typeof(PetDependExpend).Name);
                panel = hotfixItem.panel as PetDependExpend;
            }

            if (petInfo != null)
            {
                panel.InitPet(petInfo, pivot);
            }
            else
            {
                panel.Clear();
            }
        }

        /// <summary>
        /// 添加称号特效
        /// </summary>
        /// <param name="extend">特效所在的节点</param>
        /// <param name="isClick">是否可点击</param>
        /// <param name="direction">特效对其方向</param>
        /// <param name="offsetOrder">显示sortingOrder偏移值</param>
        public static void AddHonor(this Transform extend, uint honorId, bool isClick=false,byte direction = 2, int offsetOrder = 1)
        {
            App.UI.UIUtil.AddHonor(extend, honorId, isClick, direction, offsetOrder);
        }

        /// <summary>
        /// 隐藏称号特效
        /// </summary>
        /// <param name="extend">特效所在的节点</param>
        public static void HideHonor(this Transform extend)
        {
            App.UI.UIUtil.HideHonor(extend);
        }

        /// <summary>
        /// Once both nodes are shown or hidden, the optional UITable is repositioned so its layout
        /// reflows around them.
        /// </summary>
        public static void SetFightSettingTitleAndHonor(Transform table, Transform extendT, Transform extendH, int type, byte direction = 4)
        {
            SetFightSettingTitle(extendT, type, direction);
            SetFightSettingHonor(extendH, type, direction);
            if(table != null)
            {
                UITable uttable = table.GetComponent<UITable>();
                if(uttable != null)
                {
                    uttable.Reposition();
                }
            }
        }

        public static void SetFightSettingTitle(Transform extend, int type, byte direction = 4)
        {
            if (extend != null)
            {
                extend.gameObject.SetActive(true);
            }
            // A zero title, or one equal to the project default, hides the node; the switch below
            // still runs and, for the listed types, calls AddTitle without making the node active
            // again.
            if (HotfixUserManager.titleId == 0 || HotfixUserManager.titleId == ProjectDefined.GetInstance().titleId)
            {
                App.UI.UIUtil.HideTitle(extend);
                if (extend != null)
                {
                    extend.gameObject.SetActive(false);
                }
            }
            // Only the listed fight setting types show the player's title; every other type hides
            // it.
            switch(type)
            {
                case 14:
                case 15:
                case 22:
                case 23:
                case 24:
                case 25:
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                case 42:
                case 43:
                case 44:
                case 55:
                case 56:
                case 71:
                case 78:
                case 84:
                case 85:
                case 86:
                case 87:
                case 88:
                case 89:
                case 90:
                case 91:
                case 92:
                case 93:
                case 94:
                case 95:
                case 101:
                    App.UI.UIUtil.AddTitle(extend, HotfixUserManager.titleId, true, direction,1);
                    return;
                default:
                    App.UI.UIUtil.HideTitle(extend);
                    if(extend!=null)
                    {
                        extend.gameObject.SetActive(false);
                    }
                    return;
            }
        }

        public static void SetFightSettingHonor(Transform extend, int type, byte direction = 4)
        {
            if (HotfixUserManager.honorId == 0)
            {
                HideHonor(extend);
                if (extend != null)
                {
                    extend.gameObject.SetActive(false);
                }
            }

            // For the listed types the node is made active and AddHonor runs even when honorId is
            // 0, so the hide above lasts only for other types.
            switch (type)
            {
                case 7:
                case 9:
                case 26:
                case 27:
                case 28:
                case 29:
                case 30:
                case 31:
                case 58:
                    if (extend != null)
                    {
                        extend.gameObject.SetActive(true);
                    }
                    AddHonor(extend, HotfixUserManager.honorId, true, direction, 1);
                    return;
                default:
                    HideHonor(extend);
                    if (extend != null)
                    {
                        extend.gameObject.SetActive(false);
                    }
                    return;
            }
        }

        /// <summary>
        /// Type 16 reads the furniture definition and type 15 the clothes definition, returning an
        /// empty string when none exists; every other type is resolved by App.UI.UIUtil.
        /// </summary>
        public static string GetPropertyName(uint id, byte type)
        {
            if(type == 16)
            {
                var def = HomeworldDefined.GetInstance().GetFurnitureDef(id);
                if(def != null)
                {
                    return def.name;
                }
                return string.Empty;
            }
            else if(type == 15)
            {
                var def = ClothesDefined.GetInstance().GetDefinition(id);
                if(def != null)
                {
                    return def.name;
                }
                return string.Empty;
            }
            return App.UI.UIUtil.GetPropertyName(id, type);
        }

    }
}
