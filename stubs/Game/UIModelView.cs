// Stand-in for the client's UIModelView: shows a unit's model in the UI; the model is a placeholder handed over when loaded.
// Left empty: SetSpinSkin, SetRankEffect, RefreshFaeries (drawing, effects).
using System;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using UnityEngine;

public class UIModelView : MonoBehaviour
{
        private Dalnoro.Defined.UnitDefinition _unitDef;
        private uint _modelId;
        private HeroInfo _heroInfo;
        private string _state;
        private int _sortingOrder;
        private float _uiScale;
        private float _modelY;
        private Dalnoro.Defined.HeroRankUpDefinition _ranDef;
        private UIPanel _parentPanel;
        private float _localScale;
        private GameObject _modelContainer;
        private Spine.Unity.SkeletonAnimation _animator;
        private bool _isLeftWeapon;
        private GameObject _unit;

    public GameObject unit;
    public uint unitId;
    public byte rank;
    public float scale = 70f;
    public string state = "idle";
    public string spineSkin;
    public bool isSetGray;
    public int sortingOrderOffset;
    public event Action<GameObject> OnLoadComplete;
    // The tint over the model; null draws its own colours.
    private Color? _color;
    private float _alpha = 1f;
    private uint _faeriesId;
    private bool _showSkin;

    public void InitNew(UnitInfo heroInfo, float scale = 70f, string state = "idle")
    {
        InitNew(heroInfo != null ? heroInfo.unitId : 0u, 0, scale, null, null, state);
    }

    public void InitNew(HeroInfo heroInfo, float scale = 70f, string state = "idle")
    {
        Load(heroInfo.unitId, heroInfo.rank, heroInfo.modelId, heroInfo.spineSkin, scale, state);
        _heroInfo = heroInfo;
    }

    public void InitNew(uint unitId, byte rank, float scale = 70f, EquipDefinition weaponDef = null, SkinDefinition skinDefinition = null, string state = "idle")
    {
        Load(unitId, rank, skinDefinition != null ? skinDefinition.modelId : unitId, skinDefinition != null ? skinDefinition.spineSkin : string.Empty, scale, state);
        _heroInfo = null;
    }

    // The old model goes (OnDisable) before the new one is asked for.
    private void Load(uint unitId, byte rank, uint modelId, string skin, float scale, string state)
    {
        this.unitId = unitId;
        this.rank = rank;
        this.scale = scale;
        this.state = state;
        _state = state;
        _sortingOrder = 0;
        _unitDef = UnitDefined.GetInstance().GetUnitDefinition(unitId);
        _parentPanel = GetComponentInParent<UIPanel>();
        OnDisable();
        spineSkin = skin;
        _localScale = scale;
        RefreshModel(modelId);
    }

    private void OnEnable()
    {
        RefreshModel(_modelId);
    }

    private void OnDisable()
    {
        Clear();
    }

    // Loads the model when none is held, else sorts the one held.
    private void RefreshModel(uint modelId)
    {
        _modelId = modelId;
        if (_unitDef != null)
        {
            unitId = _unitDef.id;
        }
        if (unit == null && modelId != 0u)
        {
            AssetManager.prefabLoader.LoadInstance("Unit", modelId, OnModelLoaded);
            return;
        }
        OnUIPanelOrderChange();
    }

    private void OnUIPanelOrderChange()
    {
        if (_parentPanel != null)
        {
            _sortingOrder = _parentPanel.sortingOrder + sortingOrderOffset;
        }
    }

    private void SetRankEffect()
    {
    }

    private void OnModelLoaded(GameObject model)
    {
        if (this == null)
        {
            return;
        }
        unit = model;
        _unit = model;
        unit.transform.SetParent(transform, false);
        _animator = model.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        SetSpinSkin();
        OnUIPanelOrderChange();
        if (OnLoadComplete != null)
        {
            OnLoadComplete(unit);
        }
    }

    private void SetSpinSkin()
    {
    }

    public void SetGray(bool isGray)
    {
        isSetGray = isGray;
    }

    public void SetColor(Color? color)
    {
        _color = color;
    }

    public void SetAlpha(float alpha)
    {
        _alpha = alpha;
    }

    public void SetFaeriesId(uint id)
    {
        _faeriesId = id;
    }

    public void RefreshFaeries()
    {
    }

    public void SetShowSkin(bool flag)
    {
        _showSkin = flag;
    }

    public void Clear()
    {
        AssetManager.prefabLoader.CancelLoad(OnModelLoaded);
        if (unit != null)
        {
            Destroy(unit);
        }
        unit = null;
    }
}
