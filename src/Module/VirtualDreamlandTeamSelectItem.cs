/*
 * Shows one team boss entry in a selection list, with a name, an icon and a lock overlay, and
 * opens the boss panel when an unlocked entry is clicked.
 */
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System;
using UnityEngine;
using Dalnoro.App.VirtualDreamland;

namespace Dalnoro.Module
{
public class VirtualDreamlandTeamSelectItem : IGameHotFixItemInterface
{
    UILabel _nameLabel;
    GameObject _selectButton;
    IconLoad _icon;
    GameObject _lock;
    UILabel _desLabel;

    VoidStateTeamBosslvDefinition _lvDef;
    public override void Awake()
    {
            _nameLabel = this.transform.Find("NameLabel").GetComponent<UILabel>();
            _selectButton = this.transform.Find("SelectButton").gameObject;
            _lock = this.transform.Find("Lock").gameObject;
            _desLabel = _lock.transform.Find("DesLabel").GetComponent<UILabel>();
    }

    public void Init(VoidStateTeamBosslvDefinition lvDef)
    {
        _lvDef = lvDef;
        // The icon loader is added on the first Init and reused afterwards.
        if(_icon == null)
        {
                _icon = this.transform.Find("Icon").AddComponent<IconLoad>();
        }
        if (_lvDef != null)
        {
            _nameLabel.text = _lvDef.bossName;
            _icon.Init(HotfixAssetChildPath.VirtualDreamlandTeam, _lvDef.iconId);
            _desLabel.text = String.Format(LangDefined.GetText("通关虚空之境小队模式关卡{0}后解锁"),_lvDef.minLevel);
            // The entry is locked while minLevel is at or above the manager's levelId: minLevel 5
            // is locked at levelId 5 and open at 6.
            _lock.SetActive(_lvDef.minLevel >= VirtualDreamlandTeamManager.levelId);
        }
    }
    public override void OnDestory()
    {
    }

    public override void OnDisable()
    {
        UIEventListener.Get(_selectButton).onClick -= OnSclectClick;
    }

    public override void OnEnable()
    {
        UIEventListener.Get(_selectButton).onClick += OnSclectClick;
    }

    void OnSclectClick(GameObject go)
    {
        if(_lvDef != null)
        {
            // Uses the same test as the lock overlay, so clicking a locked entry only shows a tip.
            if(_lvDef.minLevel >= VirtualDreamlandTeamManager.levelId)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未解锁"));
                return;
            }
            // The boss panel receives true and this entry's minLevel as arguments.
            UIManager.ShowModule(HotfixUIModuleName.VirtualDreamlandTeamBossPanel, new object[] { true, _lvDef.minLevel });
        }
    }

    public override void Start()
    {
    }
}
}
