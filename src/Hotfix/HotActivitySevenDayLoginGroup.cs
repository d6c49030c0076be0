/*
 * Adds a unit model preview to ActivitySevenDayLoginGroup. Awake puts a UIModelView on the
 * ModelPos child and keeps it in the static _showModel, which all instances share, so Awake must
 * run before Init or OnDisable uses it. Init, after its hook, reads unitImgId from the activity's
 * passHotData and loads that unit at its defined rank when UnitDefined knows it.
 */
using wxb;
using Dalnoro.Module;
using Dalnoro.App.Activity;
using Dalnoro.App.User;
using Dalnoro.Mount;
using Dalnoro.Defined;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;


namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivitySevenDayLoginGroup))]
    class HotActivitySevenDayLoginGroup
    {
        #region model
        private static UIModelView _showModel;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        public static void Init(ActivitySevenDayLoginGroup soucrce, ActivityInfo info)
        {
            __Hotfix_Init.Invoke(soucrce, info);
            UIUtil.UpdatePanelOrder(soucrce.transform.Find("ScrollView").GetComponent<UIPanel>(), 1);
            if (info.definition.passHotData.TryGetValue("unitImgId", out var id))
            {
                var idInt = id.ToUInt32();
                var def = UnitDefined.GetInstance().GetUnitDefinition(idInt);
                if (def != null)
                    RefreshModel(idInt, def.rank);
            }

        }

        [ReplaceFunction]
        protected static void Awake(ActivitySevenDayLoginGroup soucrce)
        {
            __Hotfix_Awake.Invoke(soucrce);
            _showModel = soucrce.transform.Find("ModelPos").AddComponent<UIModelView>();
        }

        [ReplaceFunction]
        protected static void OnDisable(ActivitySevenDayLoginGroup soucrce)
        {
            __Hotfix_OnDisable.Invoke(soucrce);
            _showModel.OnLoadComplete -= OnLoadComplete;
        }

        private static void RefreshModel(uint unitId, byte rank)
        {
            // Removing before adding keeps at most one OnLoadComplete subscription, and
            // OnLoadComplete removes itself so it runs once per load; OnDisable also removes it if
            // the panel goes away before loading ends.
            _showModel.OnLoadComplete -= OnLoadComplete;
            _showModel.OnLoadComplete += OnLoadComplete;
            _showModel.InitNew(unitId, rank, 195, null, null);
        }

        private static void OnLoadComplete(GameObject obj)
        {
            _showModel.OnLoadComplete -= OnLoadComplete;
        }

        #endregion
    }
}
