/*
 * Shows one award icon as a cell of a loop scroll view. Awake adds a 100×100 CommonIcon to the
 * cell, with UIDragScrollView so drags on the icon still scroll the list. Init reads the award
 * list stored under "geDef" in the cell's extended dictionary and shows only the first entry, with
 * tips on press placed to the right. The remaining lifecycle methods do nothing.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;


namespace Dalnoro.Module
{
    public class ActivityGoldenEggsAwardItem : IGameHotFixLoopItemInterface
    {
        CommonIcon _icon;
        HotfixCurrencyLoopBaseInfo _baseInfo;
        List<AwardInfoDefinition> _awardList;


        ///初始化
        public override void Awake()
        {
            _icon = AssetManager.AddUIComponent<CommonIcon>(this.gameObject);
            _icon.AddComponent<UIDragScrollView>();
            _icon.SetSize(100,100);
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            if (_baseInfo.hotfixExtendedDict != null)
            {
                object listObj = null;
                if (_baseInfo.hotfixExtendedDict.TryGetValue("geDef", out listObj))
                {
                    // A missing key, a value of another type or an empty list leaves the icon as
                    // it was.
                    _awardList = listObj as List<AwardInfoDefinition>;
                    if (_awardList != null && _awardList.Count > 0)
                    {

                        // Only the first award of the list is shown.
                        var def = _awardList[0];
                        UIUtil.UpdateIconShow(_icon, def.id, def.type, def.count, false, _icon.gameObject,
                            TipsTriggerType.Press, TipsTriggerLocationType.Right);
                    }
                }
            }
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

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay = 0f, float time = 0f)
        {
        }

        public override void RefreshUI()
        {
        }

        public override void Start()
        {
        }
    }
}
