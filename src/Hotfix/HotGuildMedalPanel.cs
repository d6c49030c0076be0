/*
 * Builds the guild medal selection grid and handles clicks on it, in place of GuildMedalPanel.Init
 * and OnItemClick. Init grows the private _itemList to match GuildIconDefined's list, rebinds each
 * item's click to the panel's OnItemClick, and unhides only the item at the selected position. A
 * click on a locked icon can show a float tip. A click on an icon that has a definition opens the
 * detail module, whose callback finishes the selection through the replaced OnItemClick. An icon
 * with no definition goes straight to that replaced handler.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.Login;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(GuildMedalPanel))]
    [AutoInitAndRelease]
    internal class HotGuildMedalPanel
    {
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnItemClick;

        [ReplaceFunction]
        public static void Init(GuildMedalPanel source, object obj = null, bool isResume = false)
        {
            // The field is unboxed as uint, so _selectId must hold a uint; obj, when given, must
            // also be a boxed uint.
            uint _selectId = (uint)ClassPrivateTool.GetPrivateField(source, "_selectId");
            List<GuildMedalItem> _itemList = ClassPrivateTool.GetPrivateField(source, "_itemList") as List<GuildMedalItem>;
            UIGrid _grid = ClassPrivateTool.GetPrivateField(source, "_grid") as UIGrid;

            if (obj!=null)
            {
                _selectId = (uint)obj;
                ClassPrivateTool.SetPrivateField(source, "_selectId", _selectId);
            }

            var iconDefs = GuildIconDefined.GetInstance().list;
            for (int i = 0; i < iconDefs.Count; i++)
            {
                // Items are only ever added, so a list longer than the definitions keeps its extra
                // items as they were.
                if (i >= _itemList.Count)
                {
                    _itemList.Add(_grid.gameObject.AddChild(source.iconItem).GetComponent<GuildMedalItem>());
                }
                // Removing and then adding the same handler stops repeated Init calls from
                // stacking handlers on one item, because delegates bound to the same method and
                // target compare equal.
                var onClick = ClassPrivateTool.GetDelegate(typeof(UIEventListener.VoidDelegate), "OnItemClick", source.GetType(), source) as UIEventListener.VoidDelegate;
                UIEventListener.Get(_itemList[i]).onClick -= onClick;
                UIEventListener.Get(_itemList[i]).onClick += onClick;
                _itemList[i].Init(iconDefs[i].id);
                // _selectId counts positions from one, not icon ids: with _selectId 3, the third
                // item gets IsHide(false) and becomes _lastItem, and the others get IsHide(true).
                // With 0, no item matches and _lastItem keeps its old value.
                if ((i + 1) == _selectId)
                {
                    _itemList[i].IsHide(false);
                    ClassPrivateTool.SetPrivateField(source, "_lastItem", _itemList[i]);
                }
                else
                {
                    _itemList[i].IsHide(true);
                }
            }
        }
        
        /// <summary>
        /// 点击徽章
        /// </summary>
        /// <param name="go"></param>
        [ReplaceFunction]
        public static void OnItemClick(GuildMedalPanel source,GameObject go)
        {
            GuildMedalItem _lastItem = ClassPrivateTool.GetPrivateField(source, "_lastItem") as GuildMedalItem;
            GuildMedalItem GuildMedalItem = go.GetComponent<GuildMedalItem>();
            // Clicking the item that is already selected, or a GameObject without a
            // GuildMedalItem, does nothing.
            if (GuildMedalItem == null || GuildMedalItem == _lastItem)
            {
                return; ;
            }
            GuildIconDefinition definition = GuildIconDefined.GetInstance().GetDefinition(GuildMedalItem.id);
            
            // A locked icon is never selected; only a definition of type 1 gets a message, and
            // other locked icons show no tip.
            if (HotfixGuildManager.IsIconLock(GuildMedalItem.id))
            {
                if (definition != null)
                {
                    if (definition.type == 1)
                    {
                        ShowGuildWarLockMessage(definition);
                    }
                }
                return;
            }
            // With no definition, the detail module is skipped and the replaced handler runs at
            // once.
            if (definition == null)
            {
                __Hotfix_OnItemClick.Invoke(source, go);
                return;
            }

            GuildMedalDetailInfo info = new GuildMedalDetailInfo();
            info.def = definition;
            // The selection is deferred into this callback, so it happens only when the detail
            // module calls it.
            info.callback = () =>
            {
                __Hotfix_OnItemClick.Invoke(source, go);
            };
            UIManager.ShowModule(HotfixUIModuleName.GuildMedalDetailPanel, info);
        }

        /// <summary>
        /// Picks a tip by where def.id sits in HotProjectDefined.guildWarIcon: the first three
        /// entries map to first, second and third place in the guild war. Any other id, or an array
        /// shorter than three, gets the generic not-unlocked tip. def must not be null.
        /// </summary>
        public static void ShowGuildWarLockMessage(GuildIconDefinition def)
        {
            if(HotProjectDefined.guildWarIcon.Length>=3)
            {
                if (def.id == HotProjectDefined.guildWarIcon[0])
                {
                    UIManager.ShowFloatTips("公会战第一名解锁", 1f);
                }
                else if (def.id == HotProjectDefined.guildWarIcon[1])
                {
                    UIManager.ShowFloatTips("公会战第二名解锁", 1f);
                }
                else if (def.id == HotProjectDefined.guildWarIcon[2])
                {
                    UIManager.ShowFloatTips("公会战第三名解锁", 1f);
                }
                else
                {
                    UIManager.ShowFloatTips("未解锁", 1f);
                }
            }
            else
            {
                UIManager.ShowFloatTips("未解锁", 1f);
            }
        }
    }
}
