// Stand-in for the client's UIPetModelView: holds a pet model under a UI object (models are not here).
using UnityEngine;

public class UIPetModelView : MonoBehaviour
{
    public int sortingOrderOffset;

    private string _state = "idle";
    private int _sortingOrder;
    private UIPanel _parentPanel;
    private float _localScale = 100f;
    private GameObject _unit;
    private uint _modelId;

    public uint modelId
    {
        get { return _modelId; }
    }

    public void InitNew(uint petId, float scale = 100f, uint suitModelId = 0u, string state = "idle")
    {
        _state = state;
        _sortingOrder = 0;
        _parentPanel = GetComponentInParent<UIPanel>();
        OnDisable();
        _localScale = scale;
        RefreshModel(suitModelId != 0u ? suitModelId : petId);
    }

    private void RefreshModel(uint modelId)
    {
        if (_unit == null && modelId != 0u)
        {
            _modelId = modelId;
            return;
        }
        ResetModelSort();
    }

    private void OnModelComplete(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        _unit = go;
        go.transform.SetParent(transform, false);
        go.transform.localScale = Vector3.one * _localScale;
        ResetModelSort();
    }

    private void ResetModelSort()
    {
        if (_parentPanel != null)
        {
            _sortingOrder = _parentPanel.sortingOrder + sortingOrderOffset;
        }
    }

    private void OnDisable()
    {
        if (_unit != null)
        {
            Destroy(_unit);
            _unit = null;
        }
        _modelId = 0u;
    }

    public void Clear()
    {
        OnDisable();
    }
}
