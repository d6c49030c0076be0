// Stand-in for the client's UIModelView: shows a unit's model in the UI; the model is a placeholder handed over when loaded.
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

    public void InitNew(uint unitId, byte rank, float scale = 70f, EquipDefinition weaponDef = null, SkinDefinition skinDefinition = null, string state = "idle")
    {
        Clear();
        this.unitId = unitId;
        this.rank = rank;
        this.scale = scale;
        this.state = state;
        AssetManager.prefabLoader.LoadInstance("Unit", unitId, OnModelLoaded);
    }

    private void OnModelLoaded(GameObject model)
    {
        if (this == null)
        {
            return;
        }
        unit = model;
        unit.transform.SetParent(transform, false);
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
