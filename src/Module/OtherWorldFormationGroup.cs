/*
 * Places the monster icons of a level's first wave into formation slots. Awake binds a formation
 * item to each child named Hero0, Hero1 and so on, and gives each one a cell index. Init clears
 * every slot, then fills each slot whose index matches a spawner's cellIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class OtherWorldFormationGroup : IGameHotFixItemInterface
    {
        private List<OtherWorldFormationItem> _itemList = new List<OtherWorldFormationItem>();

        public override void Awake()
        {
            // Indices run 1, 2, then jump to 11 and rise from there, so five slots get 1, 2, 11,
            // 12 and 13. Only slots that are found advance the counter.
            var index = 1;
            for (int i = 0; i < transform.childCount; i++)
            {
                // Names are tried from Hero0 up to the child count minus one; other children are
                // ignored.
                var parent = transform.Find("Hero" + i);
                if (parent != null)
                {
                    var item = parent.AddComponent<HotfixItem>();
                    item.InitWithHotfixName(typeof(OtherWorldFormationItem).Name);
                    var panel = item.panel as OtherWorldFormationItem;
                    panel.index = index;
                    if (index == 2)
                    {
                        index = 11;
                    }
                    else
                    {
                        index++;
                    }

                    _itemList.Add(panel);
                }
            }
        }

        public void Init(LevelDefinition def)
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].Clear();
            }
            
            // Slots stay cleared when there is no level or it has no waves.
            if (def == null || def.waveList.Length==0)
                return;

            var waveDef = def.waveList[0];
            for (int i = 0; i < waveDef.spawnerList.Length; i++)
            {
                var spawnerDef = waveDef.spawnerList[i];
                var item = GetItem(spawnerDef.cellIndex);
                // Spawners whose cellIndex has no slot are skipped.
                if (item != null)
                {
                    item.Init(spawnerDef);
                }
            }
        }

        private OtherWorldFormationItem GetItem(int index)
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                if (_itemList[i].index==index)
                    return _itemList[i];
            }

            return null;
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
