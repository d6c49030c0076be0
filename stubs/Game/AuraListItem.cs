// Stand-in for the client's AuraListItem: one aura row of the aura list (name, icon, effect and attribute labels).
// Left empty: RefreshUI (base members that subclasses override); GetAttrString answers no text (the aura's attributes are in no table here).
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

public class AuraListItem : MonoBehaviour
{
    public object Info;
    public int dataIndex = -1;

    private UILabel _nameLabel;
    private GameObject _effect;
    private uint _effectId;
    private uint _effectReadyId;
    private List<UILabel> _attrList = new List<UILabel>();
    private List<UILabel> _attrValueList = new List<UILabel>();
    private UITexture _tex;
    private UIGrid _grid;

    public virtual void Awake()
    {
        _nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
        _tex = transform.Find("tex").GetComponent<UITexture>();
        _grid = transform.Find("grid").GetComponent<UIGrid>();
    }

    public virtual void RefreshUI()
    {
    }

    private void OnComplate(Texture2D tex)
    {
        if (_tex != null)
        {
            _tex.mainTexture = tex;
        }
    }

    private void OnEffectComplate(GameObject go)
    {
        _effect = go;
        _effectId = _effectReadyId;
    }

    private string GetAttrString(AuraDefinition def, bool isOpen)
    {
        return string.Empty;
    }
}
