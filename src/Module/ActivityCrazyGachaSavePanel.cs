/*
 * Displays crazy-gacha results as hero icons. Init takes a list of ActivityCrazyGachaHeroInfo and
 * creates or reuses one icon for each entry that has hero data. It then hides leftover icons and
 * repositions the grid and scroll view. The icon pool's OnDisable runs when the panel is disabled.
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
    public class ActivityCrazyGachaSavePanel : IGameHotFixPanelInterface
    {
        private UIScrollView _sv;
        private UIGrid _grid;
        /// <summary>
        /// Icon pool under the grid, grown through iconCache and reused by index across opens.
        /// </summary>
        public ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);

        private List<ActivityCrazyGachaHeroInfo> _gachaList;

        public override void Awake()
        {
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // A non-list argument skips the icon update; the grid is still repositioned.
            _gachaList = obj as List<ActivityCrazyGachaHeroInfo>;
            if (_gachaList != null)
            {
                int index = 0;
                for (int i = 0; i < _gachaList.Count; i++)
                {
                    ActivityCrazyGachaHeroInfo info = _gachaList[i];
                    // Entries without info or heroInfo are skipped and consume no slot. Example: 3
                    // entries where the middle one lacks a hero uses icons 0 and 1.
                    if (info.info != null && info.info.heroInfo != null)
                    {
                        CommonIcon icon;
                        if (_iconList.Count <= index)
                        {
                            icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                            _iconList.Add(icon);
                        }
                        else
                            icon = _iconList[index];

                        // Reused icons are reactivated here, since one may have been hidden by an
                        // earlier, shorter result.
                        icon.gameObject.SetActive(true);
                        icon.Init(info.info.heroInfo);
                        icon.nameLabel = info.info.heroInfo.name;
                        index++;
                    }
                }

                List<CommonIcon> iconList = _iconList.GetList();
                // Icons past the last one used are hidden so that a shorter result leaves no stale
                // heroes.
                for (int i = index; i < iconList.Count; i++)
                {
                    if (iconList[i] != null)
                        iconList[i].gameObject.SetActive(false);
                }
                
            }
            
            _grid.Reposition();
            _sv.ResetPosition();

        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            _iconList.OnDisable();
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
