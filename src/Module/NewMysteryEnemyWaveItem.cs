/*
 * Loop-scroll row for one wave: a label with the wave number and a fixed set of enemy slots. Awake
 * attaches a HotfixItem running NewMysteryEnemyItem to each child of "Heros" and keeps the slots
 * in child order. Init stores the level id and shows the index. RefreshUI then finds the server
 * record for that level and calls RefreshList. RefreshList fills the slots from the first wave's
 * spawners. A passed level shows every enemy at 0 HP, the current level shows live HP by cell
 * index, and any other level shows full HP. Slots that are not used are hidden.
 */
using System; 
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public  class NewMysteryEnemyWaveItem :IGameHotFixLoopItemInterface 
    {
        /// <summary>
        /// Slots keep the child order of "Heros", and RefreshList fills them from index 0 upward.
        /// </summary>
        List<NewMysteryEnemyItem> _itemList = new List<NewMysteryEnemyItem>();
        private Transform transform
        {
            get
            {
                return gameObject.transform;
            }
        }
        Transform _monster;
        UILabel _levelLabel;
        public override void Awake()
        {
            _levelLabel = transform.Find("Label").GetComponent<UILabel>();
            _monster = transform.Find("Heros");
            for (int i = 0; i < _monster.childCount; i++)
            {
                HotfixItem item = _monster.GetChild(i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(NewMysteryEnemyItem).Name);
                _itemList.Add(item.panel as NewMysteryEnemyItem);

            }
        }
      
        private uint _levelId;
        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
            // Convert.ToUInt32 unboxes the int index that the panel stored in the dictionary.
            uint index = Convert.ToUInt32(info.hotfixExtendedDict["index"]);
            _levelLabel.text = index.ToString();
            // A level id of 0 means the row is not initialised, and RefreshUI checks for it.
            _levelId = info.uid;
        }
        public void RefreshList(bool isPass)
        {
            NewMysteryAppendDefintion def = NewMysteryAppendDefined.GetInstance().GetDef(NewMysteryAppendManager.Data.Id);
            int index = 0;
            uint level = _levelId;
            // Only the first wave of the level definition is shown in the row.
            WaveDefinition wave = DuplicateDefined.GetInstance().GetLevelDefinition(def.sectionId, _levelId).waveList[0];
            NewMysteryAppendLevel serviceLevel = NewMysteryAppendManager.Data.levelList.Find(p => p.level == level);
            if (wave.spawnerList != null)
            {
                for (int i = 0; i < wave.spawnerList.Length; i++)
                {
                    UnitSpawnerDefinition spawn = wave.spawnerList[i];
                    // Spawners without a monster do not use a slot, and spawners beyond the slot
                    // count are dropped. For example, with 3 slots and spawners [m, null, m, m,
                    // m], the slots get spawners 0, 2 and 3.
                    if (spawn.monsterDef!=null&& index < _itemList.Count)
                    {
                        NewMysteryEnemyItem item = _itemList[index] ;
                        item.gameObject.SetActive(true);
                        item.Init(spawn);
                         // A passed level overrides any live state and shows every enemy at zero
                         // HP, greyed.
                         if (isPass)
                        {
                            item.SetInfo(0);
                         }
                          else if (serviceLevel != null && serviceLevel.isCur)
                           {
                            //是当前打的关卡
                            NewMysteryAppendEnemyState e = NewMysteryAppendManager.GetMonster(spawn.cellIndex);
                            // A cell with no recorded enemy state in the current level is shown at
                            // full HP.
                            if (e != null)
                            {
                                item.SetInfo(e.HpRadio);
                            }
                            else
                            {
                                item.SetInfo(1);
                            }
                        }
                           else
                           {
                           item.SetInfo(1);
                           }
                        index++;
                    }
                }
                // Hides the slots after the last filled one, so a wave with fewer monsters than
                // the last row shown leaves no stale icons.
                for (int i = index ; i < _itemList.Count; i++)
                {
                    _itemList[i].gameObject.SetActive(false);
                }
            }
            // This loop also runs when spawnerList is null; index is then 0 and every slot is
            // hidden.
            for (int i = index; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
        }
        public override void RefreshUI()
        {
            // Skipped while the row is uninitialised, since OnDisable resets the level id to 0.
            if (_levelId != 0)
            {
                NewMysteryAppendDefintion def = NewMysteryAppendDefined.GetInstance().GetDef(NewMysteryAppendManager.Data.Id);
              
                NewMysteryAppendLevel serviceLevel = NewMysteryAppendManager.Data.levelList.Find(p => p.level == _levelId);
                // A level with no server record is treated as not passed, and RefreshList then
                // finds no record either, so every enemy shows full HP.
                if (serviceLevel != null)
                {
                    RefreshList(serviceLevel.isPass);
                }
                else
                {
                    RefreshList(false);
                }
            }
        }
        public override void OnDestory()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        { 
        }

        public override void Start()
        {
        }
        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
            // Clearing the id makes RefreshUI do nothing until Init assigns a new level.
            _levelId = 0;
        }
    }
}
