/*
 * Shows one selectable award entry: Awake caches the Select child, Init stores the award and key,
 * adds the icon component on first use and refreshes it, and Select toggles the highlight.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityAwardSelelctItem : IGameHotFixItemInterface
    {
        CommonIcon _icon;

        GameObject _select;

        public AwardInfoDefinition award;
        public uint key;

        public override void Awake()
        {
            _select = transform.Find("Select").gameObject;
        }

        public void Init(AwardInfoDefinition award, uint key)
        {
            this.award = award;
            this.key = key;
            // The CommonIcon is added only once, so repeated Init calls reuse the same component
            // instead of stacking new ones.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject);
            }
            // Init always clears the highlight, so a caller must call Select(true) after Init to
            // mark this entry.
            Select(false);

            // A null award skips the refresh, so a reused item keeps whatever icon it last showed.
            if (award != null)
            {
                UIUtil.UpdateIconShow(_icon, award.id, award.type, award.count, false, gameObject, TipsTriggerType.PRESS, 2);
            }
        }

        public void Select(bool flag)
        {
            // Awake must have run first, because _select is null until then.
            _select.SetActive(flag);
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
    }
}
