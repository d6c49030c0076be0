/*
 * Draws one row of a recycled scroll list: a rank label followed by that rank's award icons. Init
 * pulls a prize definition out of the info object's extended dictionary under the "def" key.
 * RefreshUI then sets the rank group from the definition's param1 and rebuilds the icons. Icons
 * come from a shared pool but stay in this row's cache across refreshes, so a reused row mostly
 * re-shows or hides icons it already holds. Init has to run before RefreshUI, because RefreshUI
 * does nothing while the definition is null.
 */
using Qingame;
using System.Collections.Generic;
using System;
using UnityEngine;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Util;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Qingame.Utils;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using System.Reflection;
using Dalnoro.App.Mail;
using Dalnoro.App.Effect;
using Dalnoro.App.Quest;
using Dalnoro.App.Rank;
using Dalnoro.App.Activity;
using Qingame.Sproto;
using Dalnoro.App.Chat;
using Dalnoro.App;
using Dalnoro.Module;

namespace Dalnoro.Module
{
    public class OtherWorldRankAwardItem : Dalnoro.Hotfix.IGameHotFixLoopItemInterface
    {
        private Transform transform
        {
            get { return gameObject.transform; }
        }
        RankGroup _rankGroup;
        UIGrid _grid;
        /// <summary>
        /// Icons this row has already built. They are kept across refreshes and reused by index, so
        /// a row only takes new icons from the pool when a definition has more awards than any
        /// earlier one did.
        /// </summary>
        ListCache<CommonIcon> icons = new ListCache<CommonIcon>(null);
        OtherWorldPrizeSubDefinition _def;
        public override void Awake()
        {
            _grid = transform.Find("AwardGrid").GetComponent<UIGrid>();
            // The RankGroup component is added to the child once in Awake, so RefreshUI can call
            // Init or InitStr on it directly.
            _rankGroup = transform.Find("RankGroup").AddComponent<Dalnoro.Mount.RankGroup>();
        }

        private void RefreshAwardList()
        {

            for (int i = 0; i < _def.award.list.Count; i++)
            {
                AwardInfoDefinition aDef = _def.award.list[i];
                // On the reuse path, an icon already cached at this index is shown again and
                // redrawn. Only indexes past the end of the cache pull a new icon from the shared
                // pool. Example: with a cache of 2 and four awards, indexes 0–1 are reused and 2–3
                // are created.
                if (icons.Count > i)
                {
                    CommonIcon icon = icons[i];
                    icon.gameObject.SetActive(true);
                    UIUtil.UpdateIconShow(icon, aDef.id, aDef.type, aDef.count, false, icon.gameObject);
                }
                else
                {
                    CommonIcon icon = Dalnoro.App.Cache.GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                    icons.Add(icon);
                    UIUtil.UpdateIconShow(icon, aDef.id, aDef.type, aDef.count, false, icon.gameObject);
                }
            }
            List<CommonIcon> allIcons = icons.GetList();
            // Hides icons left over from a longer earlier list. Example: a cache of 5 with 3
            // awards hides indexes 3 and 4. The grid is then laid out again.
            for (int i = _def.award.list.Count; i < allIcons.Count; i++)
            {
                if (allIcons[i] != null)
                {
                    allIcons[i].gameObject.SetActive(false);
                }
            }
            _grid.Reposition();
        }
        public override void Init(System.Object obj)
        {
            App.UI.HotfixCurrencyLoopBaseInfo info = obj as App.UI.HotfixCurrencyLoopBaseInfo;
            // The definition is cleared first, so a row reused with an info that has no "def"
            // entry draws nothing rather than the previous definition.
            _def = null;
            object defObject;
            if (info.hotfixExtendedDict != null)
            {
                if (info.hotfixExtendedDict.TryGetValue("def", out defObject))
                {
                    _def = defObject as OtherWorldPrizeSubDefinition;
                }
            }
        }

        public override void OnEnable()
        {
        }
        public override void OnDisable()
        {
            // Passes the disable on to the icon cache so its contents follow this row's lifecycle.
            icons.OnDisable();
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            if (_def != null)
            {
                UInt32 order = _def.param1.ToUInt32();
                // param1 is parsed as the rank. A value of 999 switches to the localized
                // not-ranked text; any other value goes to RankGroup.Init as a number.
                if (order == 999)
                {
                    _rankGroup.InitStr(Dalnoro.Defined.LangDefined.GetText("未上榜"));
                }
                else
                {
                    _rankGroup.Init(order);
                }
                RefreshAwardList();
            }
        }

        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }
    }
}
