// Stand-in for the client's UIUtil: helpers that fill icons (a fetter's and a pet skin's through RefreshFetterIcon and
// RefreshPetSkinIcon), titles and honors, order panels and name sprites.
// Left empty: SetColor (tints a model's renderers: drawing).
using System;
using System.Collections.Generic;
using System.Reflection;
using Dalnoro.Defined;
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public static class UIUtil
    {
        public enum TITLE_SHOW_STYLE : byte
        {
            RANKING = 2,
        }

        public static BasePropertyDefinition UpdateIcon(CommonIcon icon, long id, long type, long count = 0, bool isShowBetter = false, bool isTrigger = true, long depth = 0, GameObject gameObject = null, TipsTriggerType tipsType = TipsTriggerType.Click, byte iconTipsType = 0)
        {
            // A fetter's and a pet skin's icon.
            if (type == PropertyType.Fetter)
            {
                return RefreshFetterIcon(icon, (uint)id, gameObject, tipsType, iconTipsType);
            }
            if (type == PropertyType.PetSkin)
            {
                return RefreshPetSkinIcon(icon, (uint)id, gameObject, tipsType, iconTipsType);
            }
            if (icon != null)
            {
                icon.SetData(id, type, count);
            }
            return null;
        }

        // Call shapes the hot-fix uses with other parameter names; each shows the same icon.
        public static BasePropertyDefinition UpdateIcon(CommonIcon icon, long id, long type, long count, bool showCount, bool showName, int depth, GameObject gameObject)
        {
            return UpdateIcon(icon, id, type, count, showCount, showName, (uint)depth, gameObject, TipsTriggerType.Click, 0);
        }

        public static BasePropertyDefinition UpdateIcon(CommonIcon icon, long id, long type, long count, bool isTrigger, GameObject tipsParent)
        {
            return UpdateIcon(icon, id, type, count, false, isTrigger, 0, tipsParent, TipsTriggerType.Click, 0);
        }

        public static BasePropertyDefinition UpdateIcon(CommonIcon icon, long id, long type, bool isShowNumber, int minCount, GameObject gameObject)
        {
            return UpdateIcon(icon, id, type, 0, false, true, 0, gameObject, TipsTriggerType.Click, 0);
        }

        public static BasePropertyDefinition UpdateIconShow(CommonIcon icon, long id, long type = 0, long count = 0, bool isShowBetter = false, GameObject gameObject = null, TipsTriggerType tipsType = TipsTriggerType.Click, byte bgSize = 2, bool isTrigger = true, bool isAtive = true, TipsTriggerType tipsTriggerType = TipsTriggerType.Click)
        {
            return UpdateIcon(icon, id, type, count, isShowBetter, isTrigger && isAtive, 0, gameObject, tipsType != TipsTriggerType.Click ? tipsType : tipsTriggerType);
        }

        public static BasePropertyDefinition RefreshFetterIcon(CommonIcon icon, uint id, GameObject tipsGo, TipsTriggerType triggerType, byte uiDiret)
        {
            return UpdateIcon(icon, id, 0, 0, false, true, 0, tipsGo, triggerType, uiDiret);
        }

        public static BasePropertyDefinition RefreshPetSkinIcon(CommonIcon icon, uint id, GameObject tipsGo, TipsTriggerType triggerType, byte uiDiret)
        {
            return UpdateIcon(icon, id, 0, 0, false, true, 0, tipsGo, triggerType, uiDiret);
        }

        public static void UpdatePanelOrder(Component target, int order = 1)
        {
            UIPanel panel = target as UIPanel;
            if (panel == null && target != null)
            {
                panel = target.GetComponent<UIPanel>();
            }
            if (panel != null)
            {
                UIPanel parent = panel.transform.parent != null ? panel.transform.parent.GetComponentInParent<UIPanel>() : null;
                panel.depth = (parent != null ? parent.depth : 0) + order;
            }
        }

        public static void LowPanelOrder(UIPanel panel)
        {
            UpdatePanelOrder(panel, -1);
        }

        public static void AddTitle(this Transform parent, uint titleId, bool showTips, byte rankIndex, int depth)
        {
            AddTitle(parent, titleId, showTips, rankIndex, depth, 0);
        }

        public static void AddTitle(this Transform parent, uint titleId, bool isShowWindow = true, byte rankIndex = 0, int depth = 0, int size = 0)
        {
            if (parent == null)
            {
                return;
            }
            parent.gameObject.SetActive(titleId != 0);
            parent.name = titleId.ToString();
        }

        public static void HideTitle(this Transform parent)
        {
            if (parent != null)
            {
                parent.gameObject.SetActive(false);
            }
        }

        public static void AddHonor(Transform parent, uint honorId, bool isClick, byte direction, int offsetOrder)
        {
            AddTitle(parent, honorId);
        }

        public static void HideHonor(Transform parent)
        {
            HideTitle(parent);
        }

        public static string GetPropertyName(long id, long type)
        {
            return LangDefined.GetText(type + "_" + id);
        }

        public static string GetCommonIconCamp(long camp)
        {
            return "camp_" + camp;
        }

        public static string GetCommonIconProfession(long profession)
        {
            return "profession_" + profession;
        }

        public static string GetCommonIconProfessionNoBg(long profession)
        {
            return "profession_nobg_" + profession;
        }

        public static string GetCommonIconQuality(long quality)
        {
            return "quality_" + quality;
        }

        public static string GetSprite_FightPos(long pos)
        {
            return "fightpos_" + pos;
        }

        public static string GetHeroCardBg1(long star)
        {
            return "herocard_bg1_" + star;
        }

        public static void SetColor(GameObject model, Color color)
        {
        }

        public static void ShowGetItemAlertPanel(uint itemId)
        {
            UIManager.ShowModule("GetWayPanel", itemId);
        }

        public static void SetScrollViewPosByIndex(UIScrollView scrollView, int index)
        {
            UIGrid grid = scrollView != null ? scrollView.GetComponentInChildren<UIGrid>() : null;
            if (grid != null)
            {
                scrollView.MoveRelative(new Vector3(-grid.cellWidth * index, grid.cellHeight * index, 0f) - scrollView.transform.localPosition);
            }
        }

        // Makes one child of the prefab per info in the grid (reusing the ones in items) and hands each its info by Init.
        public static void CreateChildForGrid<TInfo, TItem>(List<TInfo> infos, List<TItem> items, UIGrid grid, UIScrollView scrollView, GameObject prefab, bool resetPosition) where TItem : Component
        {
            for (int i = 0; i < infos.Count; i++)
            {
                if (i == items.Count)
                {
                    GameObject go = UnityEngine.Object.Instantiate(prefab, grid.transform);
                    TItem made = go.GetComponent<TItem>();
                    items.Add(made != null ? made : go.AddComponent<TItem>());
                }
                TItem item = items[i];
                item.gameObject.SetActive(true);
                MethodInfo init = typeof(TItem).GetMethod("Init", new Type[] { typeof(TInfo) });
                if (init != null)
                {
                    init.Invoke(item, new object[] { infos[i] });
                }
            }
            for (int i = infos.Count; i < items.Count; i++)
            {
                items[i].gameObject.SetActive(false);
            }
            grid.Reposition();
            if (resetPosition && scrollView != null)
            {
                scrollView.ResetPosition();
            }
        }
    }
}
