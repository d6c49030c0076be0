/*
 * Fills five fixed boss cards with the level definitions configured for guild war bosses. Awake
 * attaches a GuildWarNewSelectBossItem view to each of the five BossContainer children. Init
 * rebuilds _defs from the configured level ids, and RefreshUI pairs cards with definitions by
 * position. Cards without a definition are hidden, and definitions past the fifth are not shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildWarNewSelectBossPanel : Dalnoro.Hotfix.IGameHotFixPanelInterface
    {
        List<GuildWarNewSelectBossItem> _items = new List<GuildWarNewSelectBossItem>();

        List<LevelDefinition> _defs = new List<LevelDefinition>();

        public override void Awake()
        {
            // The children must be named GuildWarNewSelectBossItem0 to GuildWarNewSelectBossItem4.
            // If one is missing, Find returns null and reading gameObject throws.
            for(int i = 0; i < 5; i++)
            {
                var item = this.transform.Find("BossContainer/GuildWarNewSelectBossItem" + i).gameObject;
                var view = item.AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildWarNewSelectBossItem).Name).panel as GuildWarNewSelectBossItem;
                _items.Add(view);
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Clearing first stops repeated Init calls from adding duplicate definitions.
            _defs.Clear();
            var levelIds = HotProjectDefined.guildWarBossLevelId;
            for (int i = 0; i < levelIds.Length; i++)
            {
                var def = DuplicateDefined.GetInstance().GetLevelDefinition(HotProjectDefined.guildWarBossSectionId, levelIds[i]);
                // Ids with no level definition are skipped, so the found definitions close up. If
                // the second of three ids is missing, the first and third fill cards 0 and 1.
                if (def != null)
                {
                    _defs.Add(def);
                }
            }
            RefreshUI();
        }

        void RefreshUI()
        {
            for(int i = 0; i < _items.Count; i++)
            {
                if(i < _defs.Count)
                {
                    _items[i].gameObject.SetActive(true);
                    _items[i].Init(_defs[i]);
                }
                else
                {
                    _items[i].gameObject.SetActive(false);
                }
            }
        }

        public override void OnClose(GameObject button = null)
        {
            
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
