/*
 * Extends the novice activity panel with an extra FourteenGroup, held in the static
 * _fourteenGroup. Awake clears that group, runs the hook, reorders the ChildPanel and model panels
 * and moves the name label under ChildPanel. OnSelectIndexChanged uses the tab index and the
 * definition's subType to decide whether to show the unit model and name. For tab 0 under the new
 * layout, it hides every NoviceBaseGroup in _dic, shows or creates the FourteenGroup and calls the
 * hook with -1; other tabs hide that group and pass the real index. CreateGroup builds the
 * per-index group prefabs into _dic, and Init clears _currentModelId before its hook.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.App.Cache;
using Dalnoro.Utils;
using Dalnoro.Defined;
using wxb;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityNovicePanel))]
    class HotActivityNovicePanel
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_OnSelectIndexChanged;
        private static wxb.Hotfix __Hotfix_RefreshModel;
        private static wxb.Hotfix __Hotfix_Init;
        /// <summary>
        /// ResId and _useNew are recomputed on each OnSelectIndexChanged; being static, they are
        /// shared by every panel instance.
        /// </summary>
        private static uint ResId = 1202;
        private static bool _useNew = true;
        /// <summary>
        /// Static and reset to null in Awake, so a newly woken panel creates its own group rather
        /// than reusing one left by an earlier instance.
        /// </summary>
        private static FourteenGroup _fourteenGroup;

        [ReplaceFunction]
        static void Awake(ActivityNovicePanel source)
        {
            _fourteenGroup = null;
            __Hotfix_Awake.Invoke(source);
            GameObject childPanel = source.transform.Find("ChildPanel").gameObject;
            UIPanel modelPanel = ClassPrivateTool.GetPrivateField(source, "_infoGroup") as UIPanel;
            UILabel nameLabel = ClassPrivateTool.GetPrivateField(source, "_nameLabel") as UILabel;
            UIUtil.UpdatePanelOrder(childPanel.GetComponent<UIPanel>(), 1);
            UIUtil.LowPanelOrder(modelPanel);
            // Under ChildPanel the label is drawn by that panel rather than by the model panel
            // that was lowered just above.
            nameLabel.transform.parent = childPanel.transform;
        }

        [ReplaceFunction]
        static void OnSelectIndexChanged(ActivityNovicePanel source, int index)
        {
            UIModelView modelView = (UIModelView)ClassPrivateTool.GetPrivateField(source, "_modelView");
            UILabel nameLabel = (UILabel)ClassPrivateTool.GetPrivateField(source, "_nameLabel");
            ActivityInfo _activityInfo = (ActivityInfo)ClassPrivateTool.GetPrivateField(source, "_activityInfo");

            // Any subType other than the literal oldNovice selects the new layout.
            _useNew = _activityInfo.definition.subType != "oldNovice";
            // Tab 4, and tab 0 under the new layout, hide the model and name. Other tabs show
            // them, reading unitImgId from passHotData; ResId falls to 0 when that key is missing.
            if (index == 4 || (index == 0 && _useNew))
            {
                ResId = 0;
                nameLabel.gameObject.SetActive(false);
                modelView.gameObject.SetActive(false);
            }
            else
            {
                string unitImgId;
                ResId = _activityInfo.definition.passHotData.TryGetValue("unitImgId", out unitImgId) ? unitImgId.ToUInt32() : 0;
                // With ResId 0 the label keeps its previous text but is still shown.
                if (ResId != 0)
                {
                    nameLabel.text = UnitDefined.GetInstance().GetUnitName(ResId);
                }
                nameLabel.gameObject.SetActive(true);
                modelView.gameObject.SetActive(true);
            }

            // Tab 0 under the new layout shows FourteenGroup in place of the usual groups, and
            // Init receives index + 1 = 1.
            if (index == 0 && _useNew)
            {
                foreach (var item in ClassPrivateTool.GetPrivateField(source, "_dic") as Dictionary<int, NoviceBaseGroup>)
                {
                    item.Value.gameObject.SetActive(false);
                }
                if (_fourteenGroup != null)
                {
                    _fourteenGroup.gameObject.SetActive(true);
                    _fourteenGroup.Init(_activityInfo, index + 1);
                }
                else
                {
                    CreateFourteenGroup(source);
                    _fourteenGroup.Init(_activityInfo, index + 1);
                }
                __Hotfix_OnSelectIndexChanged.Invoke(source, -1);
            }
            else
            {
                if (_fourteenGroup != null)
                {
                    _fourteenGroup.gameObject.SetActive(false);
                }
                __Hotfix_OnSelectIndexChanged.Invoke(source, index);
            }
        }

        static void CreateFourteenGroup(ActivityNovicePanel source)
        {
            PrefabMount mount = ClassPrivateTool.GetPrivateField(source, "_mount") as PrefabMount;
            GameObject panel = source.gameObject;
            Debug.Log(mount.GetGameObject("FourteenGroup"));
            Debug.Log(source.gameObject.transform.parent);
            GameObject childPanel = source.transform.Find("ChildPanel").gameObject;
            // Instantiating with worldPositionStays true and then resetting the local position,
            // rotation and scale puts the group at ChildPanel's origin at unit scale.
            GameObject go = MonoBehaviour.Instantiate(mount.GetGameObject("FourteenGroup"), childPanel.transform, true) as GameObject;
            Transform backTr = go.transform;
            backTr.parent = childPanel.transform;
            backTr.localPosition = Vector3.zero;
            backTr.localRotation = Quaternion.identity;
            backTr.localScale = Vector3.one;
            int newLayer = -1;
            if (newLayer == -1)
            {
                go.layer = childPanel.layer;
            }
            else if (newLayer > -1 && newLayer < 32)
            {
                go.layer = newLayer;
            }
            // The prefab must carry a HotfixItem. If its panel is not set yet, it is initialised
            // with the FourteenGroup type name, and that panel is then taken as the group.
            HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
            if (hotfixItem.panel == null)
            {
                hotfixItem.InitWithHotfixName(typeof(FourteenGroup).Name);
            }
            _fourteenGroup = go.GetComponent<HotfixItem>().panel as FourteenGroup;
        }

        [ReplaceFunction]
        static void RefreshModel(ActivityNovicePanel source, uint resId)
        {
            UIModelView _modelView = (UIModelView)ClassPrivateTool.GetPrivateField(source, "_modelView");
            UILabel nameLabel = (UILabel)ClassPrivateTool.GetPrivateField(source, "_nameLabel");

            _modelView.InitNew(resId, 0, 205f);
            nameLabel.text = UnitDefined.GetInstance().GetUnitName(resId);
        }

        [ReplaceFunction]
        public static void Init(ActivityNovicePanel source, object obj = null, bool isResume = false)
        {
            // Clearing _currentModelId keeps a model id stored from an earlier opening out of the
            // hooked Init.
            ClassPrivateTool.SetPrivateField(source, "_currentModelId", 0u);
            __Hotfix_Init.Invoke(source, obj, isResume);
        }

        [ReplaceFunction]
        static void CreateGroup(ActivityNovicePanel source, int index)
        {
            PrefabMount _mount = (PrefabMount)ClassPrivateTool.GetPrivateField(source, "_mount");
            Dictionary<int, NoviceBaseGroup> _dic = (Dictionary<int, NoviceBaseGroup>)ClassPrivateTool.GetPrivateField(source, "_dic");
            ActivityInfo info = (ActivityInfo)ClassPrivateTool.GetPrivateField(source, "_activityInfo");

            GameObject childPanel = source.transform.Find("ChildPanel").gameObject;
            NoviceBaseGroup group = null;
            // Indices 0 to 4 map to the Seven, Grow, LevelNovice, NewServer and Training prefabs,
            // each added under ChildPanel; any other index adds nothing and leaves _dic as it was.
            // The group is stored before Init, which receives index + 1, for example 2 for index
            // 1.
            switch (index)
            {
                case 0:
                    group = NGUITools.AddChild(childPanel, _mount.GetGameObject("SevenGroup")).GetComponent<SevenGroup>();
                    break;
                case 1:
                    group = NGUITools.AddChild(childPanel, _mount.GetGameObject("GrowGroup")).GetComponent<GrowGroup>();
                    break;
                case 2:
                    group = NGUITools.AddChild(childPanel, _mount.GetGameObject("LevelNoviceGroup")).GetComponent<LevelNoviceGroup>();
                    break;
                case 3:
                    group = NGUITools.AddChild(childPanel, _mount.GetGameObject("NewServerGroup")).GetComponent<NewServerGroup>();
                    break;
                case 4:
                    group = NGUITools.AddChild(childPanel, _mount.GetGameObject("TrainingGroup")).GetComponent<TrainingGroup>();
                    break;
            }
            if (group != null)
            {
                _dic[index] = group;
                group.Init(info, index + 1);
            }
        }

    }
}
