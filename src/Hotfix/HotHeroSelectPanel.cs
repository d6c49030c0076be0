/*
 * Extends the hero selection panel with modes chosen by the pass data. Picking elite heroes in
 * mode [1, 0] asks for confirmation first. Mode 101 commits tentative picks through a callback. In
 * JXList_Change mode, the selection cap can grow with a Taixu Mirage building and is shown on
 * SelectNumLabel. Init unwraps a legacy object[] argument, may fill an Ex sub-panel and hide the
 * tab bar, and sets the static ShowName that HotHeroSelectItem reads. OnEnable and OnDisable keep
 * the open panel in a static field and subscribe to LockFormationUtil.OnBack, so items redraw when
 * the locked formation changes.
 */
using System.Collections.Generic;
using UnityEngine;

using wxb;
using Dalnoro.App.Util;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Guide;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.Fight;
using Dalnoro.App.TaixuMirage;


namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease ,ReplaceType(typeof(Dalnoro.Module.HeroSelectPanel))]
	public partial class HotHeroSelectPanel
    {
        /// <summary>
        /// Set only while the panel is enabled; OnLockFormationBack does nothing when it is null.
        /// </summary>
        static Dalnoro.Module.HeroSelectPanel _panel;
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_OnselectClick;
        static wxb.Hotfix __Hotfix_SelectItem;

        [ReplaceFunction]
        static void Awake(Dalnoro.Module.HeroSelectPanel source)
        {
            // The original Awake runs first, then any TabBarAnimation on the tab bar is destroyed.
            __Hotfix_Awake.Invoke(source);

            var _tabbar = (source.GetPrivateField("_tabBar")) as TabBar;
            var tabbarAnimation = _tabbar.GetComponent<TabBarAnimation>();
            if (tabbarAnimation!=null)
            {
                MonoBehaviour.Destroy(tabbarAnimation);
            }
        }

        [ReplaceFunction]
        static void OnselectClick(Dalnoro.Module.HeroSelectPanel source, GameObject go)
        {
            // Two modes are read from an object[] in _data.data. With [1, uid], uid 0 and any
            // elite hero selected, the player must confirm before the original click runs. With a
            // first element of 101, the original click is skipped entirely.
            var _data = (source.GetPrivateField("_data")) as Dalnoro.Module.HeroSelectPassData;
            if (_data != null && _data.data != null && _data.data is object[])
            {
                var arr = _data.data as object[];
                if (arr.Length == 2 && arr[0] is int && (int)arr[0] == 1)
                {
                    // arr[1] is unboxed directly to uint, so the caller must store it as a uint; a
                    // boxed int would throw here.
                    var uid = (uint)arr[1];
                    var _selectList = source.GetPrivateField("_selectList") as List<Dalnoro.Module.HeroSelectItemData>;
                    if (CheckUpHero(_selectList) && uid == 0)
                    {
                        AlertInfo info = new AlertInfo();
                        info.title = LangDefined.GetText("提示");
                        info.message = LangDefined.GetText("所选英雄包括上级角色，是否确认选择？");
                        // Confirming runs the original click with the same source and button.
                        info.OnConfirm = (obj) =>
                        {
                            __Hotfix_OnselectClick.Invoke(source, go);
                        };
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", info);
                        return;
                    }
                }
                if (arr.Length > 0 && arr[0] is int && (int)arr[0] == 101)
                {
                    if (_data != null)
                    {
                        // Copies each entry's isFictitiousSelect into isSelect, so the tentative
                        // picks become the real selection. The raw data and the current
                        // _selectList then go to callBackList.
                        for (int j = 0; j < _data.list.Count; j++)
                        {
                            _data.list[j].isSelect = _data.list[j].isFictitiousSelect;
                        }

                        if (_data.callBackList != null)
                        {
                            var _selectList = source.GetPrivateField("_selectList") as List<Dalnoro.Module.HeroSelectItemData>;
                            _data.callBackList(_data.data, _selectList);
                        }
                    }
                    // Returns even when there is no callback, so the original click never runs in
                    // mode 101.
                    return;
                }
            }
            __Hotfix_OnselectClick.Invoke(source, go);
        }

        [ReplaceFunction]
        public static void SelectItem(Dalnoro.Module.HeroSelectPanel source, Dalnoro.Module.HeroSelectItem item)
        {
            var _data = (source.GetPrivateField("_data")) as Dalnoro.Module.HeroSelectPassData;
            // In JXList_Change mode, the cap is recomputed before each selection, but only when
            // the XiuLianWeiStarAdd building is at max level. The cap is param3 plus one per
            // selected hero whose rank reaches extendHeroStar, with that bonus limited to
            // extendMaxNum. Example: param3 2, extendMaxNum 3 and four qualifying heroes give a
            // cap of 2 + 3 = 5.
            if (_data != null && _data.data != null && _data.data is int && (int)_data.data == (int)HeroSelectType.JXList_Change)
            {
                var selectNum = (long)source.CallPrivateMethod("GetSecectNum") ;
                var _selectList = source.GetPrivateField("_selectList") as List<Dalnoro.Module.HeroSelectItemData>;
                var buildInfo = TaixuMirageManager.GetBuildInfoById((int)EffectType.XiuLianWeiStarAdd);
                if (TaixuMirageBuildDefined.GetInstance().IsMax(buildInfo.id, buildInfo.level))
                {
                    // param3 is stored as a string; int.Parse throws unless it holds a plain
                    // integer.
                    var param3 = int.Parse(buildInfo.levelDef.param3);
                    var extendCount = 0;
                    foreach (var info in _selectList)
                    {
                        // The rank comes from HeroManager by uid, not from the list entry's own
                        // heroInfo.
                        if (HeroManager.GetInfoByUid(info.heroInfo.uid).rank >= HotProjectDefined.extendHeroStar
                            && extendCount < HotProjectDefined.extendMaxNum)
                        {
                            extendCount++;
                        }
                    }
                    _data.selectNum = (uint)extendCount + (uint)param3;
                }
            }
            __Hotfix_SelectItem.Invoke(source, item);
            //更新显示
            {
                // Runs after the original call, so the label shows the count after this selection,
                // as selected/cap.
                var selectNum = (long)source.CallPrivateMethod("GetSecectNum");
                var trans = source.transform.Find("SelectNumLabel");
                if (trans != null)
                {
                    trans.GetComponent<UILabel>().text = string.Format("{0}/{1}", selectNum,_data.selectNum );
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any selected entry is elite; an empty list gives false.
        /// </summary>
        static bool CheckUpHero(List<Dalnoro.Module.HeroSelectItemData> _selectList)
        {
            for (int i = 0; i < _selectList.Count; i++)
            {
                if (IsElite(_selectList[i]))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// A null entry, hero or definition counts as not elite.
        /// </summary>
        static bool IsElite(Dalnoro.Module.HeroSelectItemData data)
        {
            if (data != null && data.heroInfo != null && data.heroInfo.definition != null)
            {
                return data.heroInfo.definition.isElite;
            }
            return false;
        }

        /// <summary>
        /// Read by HotHeroSelectItem.RefreshUI. Reset to false on every Init and set to true only
        /// for JXList_Change.
        /// </summary>
        public static bool ShowName = false;
        static wxb.Hotfix __Hotfix_Init;
        [ReplaceFunction]
        public static void Init(Dalnoro.Module.HeroSelectPanel source, object obj = null, bool isResume = false)
        {
            // Each Init first hides the Ex child and shows the tab bar, so a reused panel starts
            // in the plain layout.
            bool hasExPanel = false;

            var trans = source.transform.Find("Ex");
            if (trans != null)
            {
                trans.gameObject.SetActive(false);
            }


            var _tabbar = (source.GetPrivateField("_tabBar") as TabBar);
            _tabbar.gameObject.SetActive(true);

            //***init兼容旧写法，检测新参数，obj[]第二个参数填充ex页面参数
            if (obj is object[])
            {
                var param = obj as object[];
                if (param.Length > 0)
                {
                    obj = param[0];
                }
                if (param.Length > 2 && param[1] is List<ActivityReplaceHeroDefinition> && trans != null)
                {
                    // The HotfixItem on Ex is added and bound to HeroSelectPanelEx only once, then
                    // reused on later Inits.
                    var hot = trans.GetComponent<Dalnoro.Module.HotfixItem>();
                    if (hot == null)
                        hot = trans.AddComponent<Dalnoro.Module.HotfixItem>();
                    if (hot.panel == null)
                        hot.InitWithHotfixName(typeof(Dalnoro.Module.HeroSelectPanelEx).Name);
                    hot.gameObject.SetActive(true);
                    (hot.panel as Dalnoro.Module.HeroSelectPanelEx).Init(param[1] as List<ActivityReplaceHeroDefinition>, param[2] as string);
                    hasExPanel = true;
                }
            }

            ShowName = false;
            // ShowName is decided from the unwrapped argument before the original Init runs.
            var data = obj as Dalnoro.Module.HeroSelectPassData;
            if (data != null && data != null && data.data != null && data.data is int && (int)data.data == (int)HeroSelectType.JXList_Change)
            {
                ShowName = true;
            }

            __Hotfix_Init.Invoke(source, obj, isResume);

            // After the original Init, _data holds the stored pass data. SelectNumLabel shows
            // selected/cap only in JXList_Change mode and is hidden otherwise.
            var _data = (source.GetPrivateField("_data")) as Dalnoro.Module.HeroSelectPassData;
            var label = source.transform.Find("SelectNumLabel");

            var show = false;
            if (_data != null && _data.data != null && _data.data is int && (int)_data.data == (int)HeroSelectType.JXList_Change)
            {
                show = true;
                var selectNum = (long)source.CallPrivateMethod("GetSecectNum");
                if (label != null)
                {
                    label.GetComponent<UILabel>().text = string.Format("{0}/{1}", selectNum, _data.selectNum);
                }
            }

            if (label != null)
            {
                label.gameObject.SetActive(show);
            }

            //***兼容旧写法，根据是否有ex面板，屏蔽tab
            if (hasExPanel)
            {
                // Done last so it overrides the earlier activation, but only when the Ex panel was
                // filled.
                _tabbar.gameObject.SetActive(false);
            }
        }


        static wxb.Hotfix __Hotfix_AddSelect;
        [ReplaceFunction]
        private static void AddSelect(Dalnoro.Module.HeroSelectPanel source, Dalnoro.Module.HeroSelectItem item, long selectNum, bool isAdd)
        {
            var _data = (source.GetPrivateField("_data")) as Dalnoro.Module.HeroSelectPassData;
            // In JXList_Change mode, a full selection shows a float tip and skips the original
            // AddSelect. For example, with a cap of 5 and 5 already selected, the call is refused.
            if (_data != null && _data.data != null && _data.data is int && (int)_data.data == (int)HeroSelectType.JXList_Change)
            {
                if (selectNum >= _data.selectNum)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("修炼位已满！"));
                    return;
                }
            }
            __Hotfix_AddSelect.Invoke(source, item, selectNum, isAdd);
        }

        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        [ReplaceFunction]
        private static void OnEnable(Dalnoro.Module.HeroSelectPanel source)
        {
            __Hotfix_OnEnable.Invoke(source);
            _panel = source;

            // Paired with the removal in OnDisable; an OnEnable without a matching OnDisable would
            // add the handler twice.
            Dalnoro.Module.LockFormationUtil.OnBack += OnLockFormationBack;
        }
        [ReplaceFunction]
        private static void OnDisable(Dalnoro.Module.HeroSelectPanel source)
        {
            __Hotfix_OnDisable.Invoke(source);
            _panel = null;

            Dalnoro.Module.LockFormationUtil.OnBack -= OnLockFormationBack;
        }

        // 锁定阵容变化后重绘打开中的英雄选择项
        static void OnLockFormationBack()
        {
            if (_panel != null)
            {
                // GetComponentsInChildren without includeInactive returns only active items, so
                // only visible entries are redrawn.
                foreach (var item in _panel.GetComponentsInChildren<Dalnoro.Module.HeroSelectItem>())
                {
                    item.RefreshUI();
                }
            }
        }
    }
}
