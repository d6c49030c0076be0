/*
 * Redraws one aura row. It reads the item's private widgets and callbacks by reflection, shows the
 * name, icon and effect of the current aura, then fills one description label and one value label
 * for each aura entry and hides the unused labels. Icon and effect loads go through the shared
 * AssetManager loaders with the item's own completion delegates. Any pending load for that
 * delegate is cancelled first, so only the latest request stays pending.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Util;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.App.Loader;
using Dalnoro.App.Util;
using Dalnoro.App.Pet;
using wxb;
using System.Linq;
namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(global::AuraListItem))]
    [AutoInitAndRelease]
    class HotAuraListItem
    {
        [ReplaceFunction]
        public static void RefreshUI(global::AuraListItem source)
        {
            var _dIdx = source.dataIndex;
            var _auraItem = source.Info as AuraListItemInfo;
            var _nameLabel = ClassPrivateTool.GetPrivateField(source, "_nameLabel") as UILabel;
            var _effect = ClassPrivateTool.GetPrivateField(source, "_effect") as GameObject;
            // These are unboxing casts, so both fields must hold uint values or the cast throws; a
            // bad field fails here rather than later.
            var _effectId = (uint)ClassPrivateTool.GetPrivateField(source, "_effectId");
            var _effectReadyId = (uint)ClassPrivateTool.GetPrivateField(source, "_effectReadyId");
            var _attrList = ClassPrivateTool.GetPrivateField(source, "_attrList") as List<UILabel>;
            var _attrValueList = ClassPrivateTool.GetPrivateField(source, "_attrValueList") as List<UILabel>;
            var _tex = ClassPrivateTool.GetPrivateField(source, "_tex") as UITexture;
            var _grid = ClassPrivateTool.GetPrivateField(source, "_grid") as UIGrid;
            //扫描所有函数、回调以及lamba表达式，反射私有对象
            var OnComplate = ClassPrivateTool.GetDelegate(typeof(Action<Texture2D>), "OnComplate", typeof(global::AuraListItem), source) as Action<Texture2D>;
            var OnEffectComplate = ClassPrivateTool.GetDelegate(typeof(Action<GameObject>), "OnEffectComplate", typeof(global::AuraListItem), source) as Action<GameObject>;

            // The row object is named after its data index, so index 3 gives the name "3".
            source.name = _dIdx.ToString();
            var _list = _auraItem.infoList;
            if (_list.Count > 0)
            {
                // With openNum 0, meaning nothing is opened, the first entry is shown; otherwise
                // the row shows openInfo.
                AuraListInfo _info = _auraItem.openNum == 0 ? _list[0] : _auraItem.openInfo;
                _nameLabel.text = _info.def.name;
                AssetManager.iconLoader.CancelLoad(OnComplate);
                AssetManager.iconLoader.Load("Icon/Aura", _info.def.iconId, OnComplate);
                // The effect is reloaded only when the aura has one and either none is shown or
                // the shown id differs. For example, showing 12 with a new id of 12 skips the
                // load.
                if (_info.def.effectId != 0 && (_effect == null || _info.def.effectId != _effectId))
                {
                    _effectReadyId = _info.def.effectId;
                    // The local is only a copy of the unboxed value, so the new id must be written
                    // back for the item itself to see it.
                    ClassPrivateTool.SetPrivateField(source, "_effectReadyId", _effectReadyId);
                    AssetManager.effectLoader.CancelLoad(OnEffectComplate);
                    AssetManager.effectLoader.LoadInstance("Effect", _info.def.effectId, OnEffectComplate);
                }
                else if (_info.def.effectId == 0)
                {
                    // An aura without effect drops the effect of the aura this row showed before.
                    AssetManager.effectLoader.CancelLoad(OnEffectComplate);
                    if (_effect != null)
                    {
                        UnityEngine.Object.Destroy(_effect);
                        // Clearing the field makes the next refresh see no effect, so a later aura
                        // with an effect passes the _effect == null test and loads one.
                        ClassPrivateTool.SetPrivateField(source, "_effect", null);
                    }
                }

                // i is declared outside the loop so that the hiding loop below starts where this
                // one stopped. With 3 entries and 5 labels, labels 3 and 4 get hidden.
                int i = 0;
                for (; i < _list.Count; i++)
                {
                    _info = _list[i];
                    // Entries past the label count are skipped, but i still runs to _list.Count,
                    // so the hiding loop then runs zero times.
                    if (i < _attrList.Count)
                    {
                        _attrList[i].gameObject.SetActive(true);
                        // Open and closed entries wrap the same description in different NGUI
                        // colour tags.
                        if (_info.isOpen)
                        {
                            _attrList[i].text = string.Format(LangDefined.GetText("[70ff2a]{0}[-]"), _info.def.des);
                        }
                        else
                        {
                            _attrList[i].text = string.Format(LangDefined.GetText("[dedede]{0}[-]"), _info.def.des);
                        }
                        // The private GetAttrString is called by reflection with the definition
                        // and open flag. An 'as' cast yields null if it returns anything other
                        // than a string.
                        _attrValueList[i].text = ClassPrivateTool.CallPrivateMethod(source, "GetAttrString", new object[] { _info.def, _info.isOpen }) as string;
                    }
                }
                for (int j = i; j < _attrList.Count; j++)
                {
                    _attrList[j].gameObject.SetActive(false);
                }
            }
            // This runs even when the list is empty, so an aura with no entries still greys its
            // icon when nothing is opened.
            _tex.SetGray(_auraItem.openNum == 0);
            // The grid is laid out again after labels were shown or hidden above.
            _grid.Reposition();
        }
    }
}
