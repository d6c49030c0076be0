/*
 * Shows a buff icon and stack count on a fight nameplate. Init reloads the icon only when the
 * buff's icon id differs from the last one applied, and shows the count capped at maxOverlay.
 * OnComplete then sets the texture and records its id. OnDisable clears the stored id, so Init
 * loads the icon again after the nameplate is reused.
 */
using UnityEngine;
using Qingame;
using Dalnoro.Hotfix;
using Dalnoro.App.Loader;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class FightNameplateBuffExtend : IGameHotFixItemInterface
    {
        private UITexture _icon;
        private UILabel _numLabel;
        private uint _iconId;
        private BuffDefinition _buffDef;

        public override void Awake()
        {
            _icon = transform.GetComponent<UITexture>();
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
        }

        public void Init(BuffDefinition def, int num)
        {
            _buffDef = def;
            if (_buffDef != null)
            {
                var maxOverlay = _buffDef.maxOverlay;
                if (_buffDef.iconId != _iconId)
                {
                    // Cancels any pending load first, so an earlier request cannot overwrite the
                    // new icon.
                    AssetManager.iconLoader.CancelLoad(OnComplete);
                    AssetManager.iconLoader.Load("Icon/Buff", _buffDef.iconId, OnComplete);
                }
                // For example, num 7 with maxOverlay 5 shows "5".
                _numLabel.text = (num > maxOverlay) ? maxOverlay.ToString()
                    : num.ToString();
            }
        }

        private void OnComplete(Texture2D obj)
        {
            if (_icon != null)
            {
                _icon.mainTexture = obj;
                if (_buffDef != null)
                {
                    // The id is taken from the buff held when loading completes, not from the one
                    // that started the load.
                    _iconId = _buffDef.iconId;
                }
            }
        }

        public override void OnDestory()
        {
            AssetManager.iconLoader.CancelLoad(OnComplete);
        }

        public override void OnDisable()
        {
            _buffDef = null;
            _iconId = 0;
        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }
    }
}
