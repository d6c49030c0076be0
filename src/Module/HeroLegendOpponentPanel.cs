/*
 * Fills the enemy-detail popup for one legend level node and defines the item types its slots use.
 * HeroLegendOpponentPanel receives two callbacks and a node definition in Init, reads the first
 * wave of that node's level, and hands each spawner that has a monster to one pre-built
 * HeroLegendOpponentItem. That item draws the monster's icon, level number and remaining-HP bar.
 * Saved enemy state from the selected legend data is matched to slots by cell position.
 * HeroLegendMapDifficultItem is a separate selectable tile whose lock state follows the same
 * difficulty pages as the world map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using System.Linq;
using Dalnoro.Defined;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    public class HeroLegendMapDifficultItem :Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        /// <summary>
        /// Init treats this as a 1-based page number; it stays -1 until Init runs.
        /// </summary>
        public int index = -1;
        public string name;
        public Texture texture;
        private UITexture _difficult;
        private GameObject _lock;
        private UILabel _nameLabel;
        private GameObject _selectSprite;

        public override void Awake()
        {
            _lock = gameObject.transform.Find("Lock").gameObject;
            _nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            // Read before any SelectIndex call, so these are the values SelectIndex restores when
            // it is given null.
            name = _nameLabel.text;
            _selectSprite = gameObject.transform.Find("SelectSprite").gameObject;
            _selectSprite.SetActive(false);
            _difficult = gameObject.transform.Find("Difficult").GetComponent<UITexture>();
            texture = _difficult.mainTexture;
        }

        public void Init(int i)
        {
            index = i;
            transform.name = i.ToString();
            var heroLegendData = HeroLegendManager.GetSelectData();
            bool isLocked = false;
            // Page i is locked once (i-1)*showDifficultCount exceeds the current difficulty. With
            // 10 per page and difficulty 15, page 2 (10) stays open and page 3 (20) is locked.
            if((index - 1) * HeroLegendWorldMapPanel.showDifficultCount > heroLegendData.diffcultDef.difficulty)
            {
                isLocked = true;
            }
            SetLock(isLocked);
        }

        public void SetLock(bool flag)
        {
            _lock.SetActive(flag);
        }

        /// <summary>
        /// Passing null clears the highlight and restores this item's own name and texture. Any
        /// other item turns the highlight on and borrows that item's name and texture.
        /// </summary>
        public void SelectIndex(HeroLegendMapDifficultItem worldMapItem)
        {
            if(worldMapItem == null)
            {
                _selectSprite.SetActive(false);
                _nameLabel.text = name;
                _difficult.mainTexture = texture;
                return;
            }
            _selectSprite.SetActive(true);
            _nameLabel.text = worldMapItem.name;
            _difficult.mainTexture = worldMapItem.texture;
        }

        public override void OnDestory()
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
        }
    }
    /// <summary>
    /// 设置敌人详情面板
    /// </summary>
    public class HeroLegendOpponentPanel : Hotfix.IGameHotFixPanelInterface
    {
        private UILabel _titleLabel;
        private Transform _monster;
        private GameObject _fightButton;
        private GameObject _saveBtn;
        /// <summary>
        /// One opponent slot for each child of Monster, built once in Awake; the slot count caps
        /// how many enemies can be shown.
        /// </summary>
        private List<HeroLegendOpponentItem> _itemList = new List<HeroLegendOpponentItem>();
        public Action OnFightClickCallback;
        public Action OnSaveClickCallback;
        public HeroLegendLevelNodeDefintion _nodeDef;
        public override void Awake()
        {
            _titleLabel = transform.Find("Title/TitleLabel").GetComponent<UILabel>();
            _monster = transform.Find("Monster");
            for (int i = 0; i < _monster.childCount; i++)
            {
                // Each child gets a HotfixItem hosting a HeroLegendOpponentItem, and the list
                // keeps the hosted item object.
                HotfixItem item = _monster.GetChild(i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(HeroLegendOpponentItem).Name);
                _itemList.Add(item.panel as HeroLegendOpponentItem);
            }
            _fightButton = transform.Find("FightButton").gameObject;
            _saveBtn = transform.Find("SaveButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Expects an array in exactly this order: fight callback, node definition, save
            // callback. Any other argument keeps the previous callbacks and node, and RefreshList
            // still runs, so _nodeDef must already be set.
            if (obj is object[])
            {
                object[] objList = obj as object[];
                OnFightClickCallback = objList[0] as Action;
                _nodeDef = objList[1] as HeroLegendLevelNodeDefintion;
                OnSaveClickCallback = objList[2] as Action;
            }
            RefreshList();
        }

        /// <summary>
        /// Shows only the first wave of the node's level. Spawners without a monster are skipped,
        /// and the i-th monster spawner fills slot i. With four slots and six monster spawners, the
        /// last two are not shown.
        /// </summary>
        public void RefreshList()
        {

            int i = 0;
            LevelDefinition levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(_nodeDef.sectionId,_nodeDef.levelId);
            // Saved progress for this node, found by duplicate id. When there is no entry, every
            // slot keeps the full-HP look set by Init.
            var selectLevelData = HeroLegendManager.GetSelectData().LevelDatas.Find(p=>p.dupId == _nodeDef.dupId);

            WaveDefinition waveDefinition = levelDef.waveList[0];
            if (waveDefinition.spawnerList != null)
            {
                for (int s = 0; s < waveDefinition.spawnerList.Length; s++)
                {
                    UnitSpawnerDefinition unitDef = waveDefinition.spawnerList[s];
                    if (unitDef.monsterDef != null)
                    {
                        if (i < _itemList.Count)
                        {
                            HeroLegendOpponentItem item = _itemList[i];
                            item.gameObject.SetActive(true);
                            item.Init(unitDef);
                            if(selectLevelData!=null && selectLevelData.heroPathPVEEnenmyInfo != null)
                                item.SetInfo(selectLevelData.heroPathPVEEnenmyInfo.Find(p=>p.pos == unitDef.cellIndex));
                            i++;
                        }
                    }
                }
                for (int j = i; j < _itemList.Count; j++)
                {
                    _itemList[j].gameObject.SetActive(false);
                }
            }


            // Hides every slot after the last filled one; when the wave has no spawner list, this
            // hides all slots.
            for (int j = i; j < _itemList.Count; j++)
            {
                _itemList[j].gameObject.SetActive(false);
            }
        }
        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Handlers are removed here and added again in OnEnable, so each enable cycle leaves one
        /// subscription per button.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_fightButton).onClick -= OnFightClick;
            UIEventListener.Get(_saveBtn).onClick -= OnSaveClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_fightButton).onClick += OnFightClick;
            UIEventListener.Get(_saveBtn).onClick += OnSaveClick;
        }
        private void OnSaveClick(GameObject go)
        {
            if(OnSaveClickCallback!=null)
            {
                OnSaveClickCallback();
            }
        }
        private void OnFightClick(GameObject go)
        {
            if (OnFightClickCallback != null)
            {
                OnFightClickCallback();
            }
        }
    }

    public class HeroLegendOpponentItem : Hotfix.IGameHotFixItemInterface
    {

        /// <summary>
        /// Created on the first Init and reused afterwards, so SetInfo can only gray the icon once
        /// Init has run.
        /// </summary>
        private CommonIcon _icon;
        private UISlider _bar;
        private UILabel _hpLabel;
        public override void Awake()
        {
            _bar = transform.Find("HpBar").GetComponent<UISlider>();
            _hpLabel = gameObject.transform.Find("HpBar/perLabel").GetComponent<UILabel>();
        }

        public void Init( UnitSpawnerDefinition unitDef)
        {
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject);
                _icon.SetSize(85, 85);
            }
            _icon.Init(0, unitDef.monsterDef.unitId, unitDef.monsterDef.rank, 0);
            // A showLevel of 0 means no display override, so the real level is shown instead.
            _icon.numLabel = unitDef.monsterDef.showLevel == 0 ? unitDef.monsterDef.level.ToString() : unitDef.monsterDef.showLevel.ToString();
            _icon.SetGray(false);
            // Every slot starts at full health; SetInfo lowers the bar when saved state exists.
            _bar.value = 1;
            _hpLabel.text = (_bar.value *100f).ToString("0.#")+ "%";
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

        internal void SetInfo(HeroLegendEnenmyInfo heroPathPVEEnenmyInfo)
        {
            var isGray = false;
            if(heroPathPVEEnenmyInfo!= null)
            {
                // Remaining HP as a fraction: hp 350 of hpMax 700 gives 0.5 and the label 50%. The
                // "0.#" format keeps at most one decimal, so 0.4567 shows as 45.7%.
                _bar.value = (float)heroPathPVEEnenmyInfo.hp / (float)heroPathPVEEnenmyInfo.hpMax;
                _hpLabel.text = (_bar.value *100f).ToString("0.#") + "%";
                // An enemy at 0 HP or less is drawn gray; a null info leaves the icon in color.
                if(heroPathPVEEnenmyInfo.hp<=0)
                {
                    isGray = true;
                }
            }
            if(_icon!= null)
            {
                _icon.SetGray(isGray);
            }
        }
    }
}
