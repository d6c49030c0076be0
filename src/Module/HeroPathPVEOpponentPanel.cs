/*
 * Shows the enemies of one path node before a fight, with fight and one-click buttons whose
 * actions are supplied by the caller. Init reads an object[] holding the fight callback, the node
 * and the save callback. RefreshList resolves the node's enemy definition, then its duplicate
 * level, then that level's first wave. It fills the opponent items created in Awake, one per child
 * of "Monster", and matches live enemy info by cell position. The buttons subscribe in OnEnable,
 * unsubscribe in OnDisable, and forward to the callbacks if they are set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroPathPVEOpponentPanel : IGameHotFixPanelInterface
    {
        private UILabel _titleLabel;
        private Transform _monster;
        private List<HeroPathPVEOpponentItem> _itemList = new List<HeroPathPVEOpponentItem>();
        private GameObject _fightButton;
        /// <summary>一键</summary>
        private GameObject _saveBtn;

        public Action OnFightClickCallback;
        public Action OnSaveClickCallback;

        public Dalnoro.App.HeroPathPVE.HeroPathPVENode _nodeInfo;

        public override void Awake()
        {
            _titleLabel = transform.Find("Title/TitleLabel").GetComponent<UILabel>();
            _monster = transform.Find("Monster");
            // The number of slots is fixed by the children of "Monster". Spawners beyond that
            // count are not shown.
            for (int i = 0; i < _monster.childCount; i++)
            {
                var item = _monster.GetChild(i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(HeroPathPVEOpponentItem).Name);
                _itemList.Add(item.panel as HeroPathPVEOpponentItem);
            }
            _fightButton = transform.Find("FightButton").gameObject;
            _saveBtn = transform.Find("SaveButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The array order is fixed: [0] is the fight Action, [1] is the node and [2] is the
            // save Action. A wrong type becomes null through "as". A non-array obj keeps the
            // earlier values and only refreshes.
            if (obj is object[])
            {
                object[] objArray = obj as object[];
                OnFightClickCallback = objArray[0] as Action;
                _nodeInfo = objArray[1] as Dalnoro.App.HeroPathPVE.HeroPathPVENode;
                OnSaveClickCallback = objArray[2] as Action;
            }
            RefreshList();
        }

        public void RefreshList()
        {
            var index = 0;
            // Follows enmeyId to sectionId and levelId, then to the level definition. Only
            // waveList[0] is displayed.
            HeroPathPVEEnemyDefiniton toBeFightDef = HeroPathPVEDefined.GetInstance().GetEnemeyDef(_nodeInfo.enmeyId);
            var duplicateDef = DuplicateDefined.GetInstance().GetLevelDefinition(toBeFightDef.sectionId, toBeFightDef.levelId);
            Dalnoro.Defined.WaveDefinition waveDef = duplicateDef.waveList[0];
            if (waveDef.spawnerList != null)
            {
                for (int i = 0; i < waveDef.spawnerList.Length; i++)
                {
                    Dalnoro.Defined.UnitSpawnerDefinition unitDef = waveDef.spawnerList[i];
                    // Spawners without a monsterDef are skipped and use no slot.
                    if (unitDef.monsterDef != null && index < _itemList.Count)
                    {
                        HeroPathPVEOpponentItem item = _itemList[index];
                        item.gameObject.SetActive(true);
                        item.Init(unitDef);
                        if (_nodeInfo!=null && _nodeInfo.enemyInfos!=null)
                        {
                            // List.Find returns null when no enemy info matches this cell index.
                            // SetInfo then keeps the full bar from Init.
                            item.SetInfo(_nodeInfo.enemyInfos.Find((p)=> { return p.pos == unitDef.cellIndex; }));
                        }
                        index++;
                    }
                }
                for (int i = index; i < _itemList.Count; i++)
                {
                    _itemList[i].gameObject.SetActive(false);
                }
            }
            // When spawnerList is null, index is still 0 here, so every slot is hidden.
            for (int i = index; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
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
            OnSaveClickCallback?.Invoke();
        }

        private void OnFightClick(GameObject go)
        {
            OnFightClickCallback?.Invoke();
        }

    }
}
