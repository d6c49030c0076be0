/*
 * Shows a unit's icon and name for a given id. The texture loads only when the id changes and is
 * nonzero; with id 0 the previous texture stays, while the name is looked up for 0.
 */
using Dalnoro.Hotfix;
using Dalnoro.App.Loader;
using UnityEngine;
using Dalnoro.Defined;

namespace Dalnoro.Module {
    class ActivityLinkGameMessageItem : IGameHotFixItemInterface {

        UITexture _texture;
        UILabel _nameLabel;

        uint _id;

        public override void Awake()
        {
            _texture = transform.Find("Icon").GetComponent<UITexture>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }

        public void Init(uint id)
        {
            // Skipping the load for an unchanged id avoids requesting the same texture again.
            if (id != _id && id > 0)
            {
                AssetManager.iconLoader.Load("Icon/Unit", id, (Texture2D tex) => { _texture.mainTexture = tex; });
            
            }
            this._id = id;
            _nameLabel.text = UnitDefined.GetInstance().GetUnitName(id);
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }
    }
}
