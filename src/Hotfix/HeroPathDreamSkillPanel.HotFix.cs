/*
 * Replaces the skill panel's lifecycle, refresh and selection methods, which mostly run the
 * original body and then adjust the children of SkillContainer. Awake moves each pooled icon under
 * its slot's Icon child and turns the slot's TweenScale off. OnEnable fills empty pool entries
 * from the shared icon cache before the original OnEnable runs, then moves the OnIconClick handler
 * from the icons onto the slots. A slot click selects by the slot's sibling index, and
 * SetSelectIndex restarts the scale tween on the chosen slot while every other slot returns to
 * unit scale.
 */
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Module;
using Object = UnityEngine.Object;
using Qingame.Sproto;
using Dalnoro.App.Guide;
using Dalnoro.App;

namespace Dalnoro.Hotfix
{
  [AutoInitAndRelease]
  [ReplaceType(typeof(HeroPathDreamSkillPanel))]
  class HotHeroPathDreamSkillPanel
  {
    static wxb.Hotfix __Hotfix_Awake;
    static wxb.Hotfix __Hotfix_RefreshUI;
    static wxb.Hotfix __Hotfix_SetSelectIndex;
    static wxb.Hotfix __Hotfix_OnEnable;
    static wxb.Hotfix __Hotfix_OnDisable;

    [ReplaceFunction]
    static void Awake(HeroPathDreamSkillPanel panel)
    {
      __Hotfix_Awake.Invoke(panel);

      // Pool entry i goes to slot i. Slots beyond the pool size get no icon but still have their
      // tween turned off.
      var iconPool = panel.GetPrivateField("_icons") as ListCache<CommonIcon>;
      if (iconPool != null && iconPool.Count > 0)
      {
        var container = panel.transform.Find("SkillContainer");
        for (int i = 0; i < container.childCount; i++)
        {
          var slot = container.GetChild(i).Find("Icon");
          if (i < iconPool.Count)
          {
            iconPool[i].transform.parent = slot;
            iconPool[i].transform.localPosition = Vector3.zero;
          }

          // The tween stays off until SetSelectIndex resets it and plays it for a selection.
          container.GetChild(i).GetComponent<TweenScale>().enabled = false;
        }
      }
    }

    [ReplaceFunction]
    static void RefreshUI(HeroPathDreamSkillPanel source)
    {
      __Hotfix_RefreshUI.Invoke(source);

      var skillList = HeroPathDreamManager.CurrSkillList;
      if (skillList != null)
      {
        var container = source.transform.Find("SkillContainer");
        // skillList is indexed with the same i as the container children, so it needs at least as
        // many entries as there are slots.
        for (int i = 0; i < container.childCount; i++)
        {
          var slot = container.GetChild(i);
          var def = SkillDefined.GetInstance().GetSkillDefinition(skillList[i]);

          var child = slot.Find("NameLabel");
          if (child != null)
          {
            var nameLabel = child.GetComponent<UILabel>();

            if (nameLabel != null)
            {
              nameLabel.text = def.name;
            }
          }

          child = slot.Find("DesLabel");
          if (child != null)
          {
            var desLabel = child.GetComponent<UILabel>();

            if (desLabel != null)
            {
              desLabel.text = def.des;
            }
          }
        }
      }

      // The attribute group is driven by a HotfixItem that is added on the first refresh and bound
      // by the SkillAttrGroup type name. Later refreshes reuse that component.
      var attrGroupTrs = source.transform.Find("SkillAttrGroup");
      if (attrGroupTrs != null)
      {
        HotfixItem attr = attrGroupTrs.GetComponent<HotfixItem>();
        if (attr == null)
        {
          attr = attrGroupTrs.AddComponent<HotfixItem>();

          attr.InitWithHotfixName(typeof(SkillAttrGroup).Name);
        }

        (attr.panel as SkillAttrGroup).RefreshUI();
      }

      var _icons = source.GetPrivateField("_icons") as ListCache<CommonIcon>;
      if (_icons != null && _icons.Count > 0)
      {
        // After the original refresh, every pooled icon is set to 64 by 64.
        for (int i = 0; i < _icons.Count; i++)
        {
          _icons[i].SetSize(64, 64);
        }
      }
    }

    [ReplaceFunction]
    static void SetSelectIndex(HeroPathDreamSkillPanel source, int index)
    {
      __Hotfix_SetSelectIndex.Invoke(source, index);

      var _selects = source.GetPrivateField("_selects") as List<GameObject>;
      if (_selects != null && _selects.Count > 0)
      {
        // _selects[i] lines up with slot i, and the TweenScale sits on its parent.
        for (int i = 0; i < _selects.Count; i++)
        {
          if (index == i)
          {
            var tweenScale = _selects[i].transform.parent.GetComponent<TweenScale>();
            // ResetToBeginning before PlayForward restarts the tween, even if it already ran for
            // this slot.
            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();
          }
          else
          {
            _selects[i].transform.parent.localScale = Vector3.one;
          }
        }
      }
    }

    [ReplaceFunction]
    static void OnEnable(HeroPathDreamSkillPanel panel)
    {
      var iconPool = panel.GetPrivateField("_icons") as ListCache<CommonIcon>;
      var container = panel.transform.Find("SkillContainer");

      // This runs before the original OnEnable, so the original sees no null entries. A null entry
      // i is rebuilt from the Icon child of slot i.
      var iconList = iconPool.GetList();
      for (int i = 0; i < iconList.Count; i++)
      {
        if (iconList[i] == null)
        {
          var slot = container.GetChild(i);
          if (slot != null)
          {
            var child = slot.Find("Icon");
            if (child != null)
            {
              iconList[i] = GameObjectPoolManager.iconCache.AddComponent(child.gameObject);
            }
          }

        }
      }

      // The original OnEnable is called only after the pool has been patched, unlike the other
      // overrides, which call it first.
      __Hotfix_OnEnable.Invoke(panel);

      container = panel.transform.Find("SkillContainer");
      if (container != null && container.childCount > 0)
      {
        for (int i = 0; i < container.childCount; i++)
        {
          // The delegate is bound by name to the panel's private OnIconClick. It is added to each
          // slot and removed from the matching icon, so clicks are handled at slot level.
          UIEventListener.VoidDelegate ved = ClassPrivateTool.GetDelegate(typeof(UIEventListener.VoidDelegate),
            "OnIconClick", panel.GetType(), panel) as UIEventListener.VoidDelegate;
          UIEventListener.Get(container.GetChild(i)).onClick += ved;

          if (iconPool != null
            && iconPool.Count > 0
            && i < iconPool.Count)
          {
            UIEventListener.Get(iconPool[i]).onClick -= ved;
          }
        }
      }
    }

    [ReplaceFunction]
    static void OnDisable(HeroPathDreamSkillPanel panel)
    {
      // OnDisable removes the same handler from every slot, so a later OnEnable does not add a
      // second copy.
      __Hotfix_OnDisable.Invoke(panel);

      var container = panel.transform.Find("SkillContainer");
      if (container != null && container.childCount > 0)
      {
        for (int i = 0; i < container.childCount; i++)
        {
          UIEventListener.VoidDelegate ved = ClassPrivateTool.GetDelegate(typeof(UIEventListener.VoidDelegate),
            "OnIconClick", panel.GetType(), panel) as UIEventListener.VoidDelegate;

          UIEventListener.Get(container.GetChild(i)).onClick -= ved;
        }
      }
    }

#pragma warning disable CS0169
#pragma warning disable IDE0051
    [ReplaceFunction]
    static void OnIconClick(HeroPathDreamSkillPanel panel, GameObject go)
    {
      // The clicked slot's sibling index under SkillContainer becomes the selection index.
      panel.CallPrivateMethod("SetSelectIndex", go.transform.GetSiblingIndex());
    }
  }
}
