/*
 * Renders one row of the challenge reward scroll view. Init pulls the ActivityChallengeTabInfo
 * stored under the "info" key of the loop entry. RefreshUI writes the description and fills up to
 * ShowNum reward icons, reusing pooled icons and hiding any that are left over.
 */
using System;
using System.Collections.Generic;
using Qingame;
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.App.Quest;
using Dalnoro.App.Util;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Channel;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class ActivityChallengeAwardItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Public static cap shared by every row; changing it affects all of them.
        /// </summary>
        public static  int ShowNum = 4;

        private UILabel _desLabel;

        private UIGrid _grid;

        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);

        private ActivityChallengeTabInfo _info;

        public override void Awake()
        {
            _desLabel = gameObject.transform.Find("DesLabel").GetComponent<UILabel>();
            _grid = gameObject.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj)
        {
            // Reset first so that a missing "info" key makes RefreshUI do nothing instead of
            // showing a previous entry.
            _info = null;

            // obj must be a HotfixCurrencyLoopBaseInfo; it is dereferenced without a null check.
            HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;

            if (info.hotfixExtendedDict != null &&
                info.hotfixExtendedDict.TryGetValue("info", out var tabInfoObj))
            {
                _info = tabInfoObj as ActivityChallengeTabInfo;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (_iconList != null)
                _iconList.OnDisable();
        }

        public override void OnEnable()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            if (_info != null)
            {
                _desLabel.text = _info.def.des;

                RefreshAwardList(_info);
            }
        }

        private void RefreshAwardList(ActivityChallengeTabInfo info)
        {
            if (info != null)
            {
                ActivityPilePrizeDefinition def = info.def.def;
                List<AwardInfoDefinition> awards = def.getList.list;
                int index = 0;
                // Example: 6 awards with ShowNum 4 show 4 icons. A later entry with 2 awards shows
                // icons 0–1, and the loop below hides icons 2–3.
                int count = Math.Min(awards.Count, ShowNum);
                for (int i = 0; i < count; i++)
                {
                    AwardInfoDefinition infoDef = awards[i];
                    CommonIcon icon;
                    // index always equals i. A new icon is created only when the pool runs out,
                    // and the next line reads it back from the pool.
                    if (index >= _iconList.Count)
                    {
                        icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(icon);
                    }

                    icon = _iconList[index];
                    icon.gameObject.SetActive(true);
                    icon.SetSize(75, 75, false);
                    // UIDragScrollView is added only once, so dragging on an icon scrolls the
                    // list.
                    if (icon.GetComponent<UIDragScrollView>() == null)
                    {
                        icon.AddComponent<UIDragScrollView>();
                    }

                    UIUtil.UpdateIconShow(icon, infoDef.id, infoDef.type, infoDef.count, false, icon.gameObject,
                        TipsTriggerType.LONG_PRESS, 2);
                    icon.SetGetNum(infoDef.count);
                    index++;
                }

                List<CommonIcon> iconList = _iconList.GetList();
                for (int i = index; i < iconList.Count; i++)
                {
                    if (iconList[i] != null)
                        iconList[i].gameObject.SetActive(false);
                }

                _grid.Reposition();
            }
        }

        public override void Start()
        {
        }
    }
}
