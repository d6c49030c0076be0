/*
 * Builds the activity buttons of a right-side grid from a pool of instances of the "CycleButton"
 * prefab. SetCycleButton hides every pooled button and then fills them in two passes. The first
 * pass covers CycleMain activities, which open the cycle panel through OnCycleClick. The second
 * pass runs after ActivityManager.InsertActivityInfo has been given the same list and covers every
 * entry in it; those buttons open each activity's own panel through OnClickActivity. Each button
 * is named after its activity id, and the click handlers parse that name back to look up the
 * activity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App.Activity;
using Dalnoro.App.Version;

namespace Dalnoro.Module
{
    internal class ToolActivityButtonExtend : IGameHotFixItemInterface
    {
        private ToolActivityButtons _btn;
        /// <summary>
        /// Pooled buttons; one index runs across both passes, so the second pass continues after
        /// the last button used by the first.
        /// </summary>
        private List<GameObject> _cycleList;
        private GameObject          _cycleBtn;
        private PrefabMount         _prefabMount;
        private RightGrid _grid;

        public override void Awake()
        {
            _cycleList = new List<GameObject>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            _cycleBtn = _prefabMount.GetGameObject("CycleButton");
            _grid = transform.GetComponent<RightGrid>();
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            _cycleList.ForEach(x =>
            {
                UIEventListener.Get(x).onClick -= OnCycleClick;
            });
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {

        }

        public void SetCycleButton()
        {
            // When set, nothing is rebuilt and the existing buttons keep their current state.
            if (VersionManager.isCloseVip)
            {
                return;
            }

            var activityList = ActivityManager.GetActivityListByType(Dalnoro.Enums.HotfixActivityType.CycleMain, true);
            // Every pooled button starts hidden; those that neither pass reaches stay hidden.
            _cycleList.ForEach(x =>
            {
                x.SetActive(false);
            });
            var index = 0;
            if (activityList != null && activityList.Count > 0)
            {
                for (int i = 0; i < activityList.Count; i++)
                {
                    var info = activityList[i];
                    // Entries without a definition, and the one with id 400005, get no button in
                    // this pass and do not advance the index.
                    if (info != null && info.definition != null && info.id != 400005u)
                    {
                        GameObject btn = null;
                        if (index >= _cycleList.Count)
                        {
                            btn = NGUITools.AddChild(gameObject, _cycleBtn);
                            _cycleList.Add(btn);
                        }
                        else
                        {
                            btn = _cycleList[index];
                        }
                        // The index is the button's position among CycleMain buttons, and
                        // GetCycleMainId uses the same index below, so red dots follow position
                        // rather than activity id.
                        HotActivityManager.SetCycleMainNotify(info, index);
                        btn.SetActive(true);
                        SetBtnSubIndex(info, btn);
                        // The click handlers read this name back as a uint id with ToUInt32.
                        btn.name = info.id.ToString();
                        SetActivityIcon(info, btn);
                        //限时活动默认放到第三个位置
                        if (info.definition.name == LangDefined.GetText("限时活动"))
                        {
                            // This runs after SetBtnSubIndex, so the fixed position overrides any
                            // subIndex.
                            btn.transform.SetSiblingIndex(2);
                        }
                        ShowRedNotify(btn, HotfixNotifyType.GetCycleMainId(index), "NotifyRoundTip", 35, 30);
                        // Both handlers are removed before one is added, because a pooled button
                        // may have served the other pass last time.
                        UIEventListener.Get(btn).onClick -= OnCycleClick;
                        UIEventListener.Get(btn).onClick -= OnClickActivity;
                        UIEventListener.Get(btn).onClick += OnCycleClick;
                        ++index;
                    }
                }
            }

            ActivityManager.InsertActivityInfo(activityList, Dalnoro.Enums.CenterType.RightRed);
            // Runs even when the first pass made no buttons, in which case the index starts at 0.
            if (activityList != null && activityList.Count > 0)
            {
                for (int i = 0; i < activityList.Count; i++)
                {
                    var info = activityList[i];
                    GameObject btn = null;
                    if (index >= _cycleList.Count)
                    {
                        btn = NGUITools.AddChild(gameObject, _cycleBtn);
                        _cycleList.Add(btn);
                    }
                    else
                    {
                        btn = _cycleList[index];
                    }
                    btn.SetActive(true);
                    SetBtnSubIndex(info, btn);
                    btn.name = info.id.ToString();
                    SetActivityIcon(info, btn);
                    var type = ActivityManager.GetNotifyType(info.definition);
                    ShowRedNotify(btn, type, btn.GetHashCode().ToString(), 35, 30);
                    UIEventListener.Get(btn).onClick -= OnCycleClick;
                    UIEventListener.Get(btn).onClick -= OnClickActivity;
                    UIEventListener.Get(btn).onClick += OnClickActivity;
                    ++index;
                }
            }
        }

        /// <summary>
        /// Shows a notify widget attached to the target at the given offset, keyed by the target's
        /// name followed by the type; for example, a button named "12" with type 3 gives the key
        /// "123".
        /// </summary>
        private void ShowRedNotify(GameObject target, int type, string typeName = "NotifyRoundTip", int posX = 20, int posY = 22)
        {
            var redNotifyInfo = new Dalnoro.App.Notify.NotifyInfo();
            redNotifyInfo.attachObject = target;
            redNotifyInfo.offsetX = posX;
            redNotifyInfo.offsetY = posY;
            redNotifyInfo.type = type;
            UIManager.ShowWidget(typeName, target.name + redNotifyInfo.type, redNotifyInfo);
        }

        /// <summary>
        /// Sets the subtitle and loads the icon through AssetManager in the system language. The
        /// texture is cleared first so that a reused button does not show the previous activity's
        /// icon while the new one loads, and an iconId of 0 leaves it empty.
        /// </summary>
        private void SetActivityIcon(ActivityInfo _activityInfo, GameObject go)
        {

            UITexture _imgTexture = go.transform.Find("Icon").GetComponent<UITexture>();
            _imgTexture.gameObject.SetActive(true);
            _imgTexture.mainTexture = null;
            UILabel _labSubName = go.transform.Find("SubName").GetComponent<UILabel>();
            _labSubName.gameObject.SetActive(true);
            _labSubName.text = _activityInfo.definition.subName;
            if (_imgTexture != null)
            {
                Action<Texture2D> OnImageLogoBack = (Texture2D tex) => _imgTexture.mainTexture = tex;
                Dalnoro.App.Loader.AssetManager.PreviewCancelLoad(OnImageLogoBack, null);
                if (_activityInfo.definition.iconId != 0)
                {
                    Dalnoro.App.Loader.AssetManager.PreviewLoad("Icon/Activity", _activityInfo.definition.iconId, OnImageLogoBack, null, App.Misc.LangManager.systemLang);
                }
                else
                {
                    _imgTexture.mainTexture = null;
                }
            }
        }


        /// <summary>
        /// Opens the cycle panel only when at least one activity listed in relationIds is currently
        /// open; otherwise the click does nothing.
        /// </summary>
        private void OnCycleClick(GameObject go)
        {
            var _info = ActivityManager.GetActivityInfo(go.name.ToUInt32());
            var openRelated = new List<ActivityInfo>();
            if (_info != null && _info.definition != null && _info.definition.relationIds != null && _info.definition.relationIds.Length > 0)
            {
                for (int i = 0; i < _info.definition.relationIds.Length; i++)
                {
                    var item = ActivityManager.GetActivityInfo(_info.definition.relationIds[i]);
                    if(ActivityManager.GetActivityOpenState(item) == ActivityOpenState.Open)
                    {
                        openRelated.Add(item);
                    }
                }
            }
            if (openRelated.Count > 0)
                UIManager.ShowModule(HotfixUIModuleName.ActivityCyclePanel, _info);
        }

        private void OnClickActivity(GameObject go)
        {
            var _info = ActivityManager.GetActivityInfo(go.name.ToUInt32());
            UIManager.ShowModule(_info.definition.panelName, _info);
        }

        /// <summary>
        /// Moves the button to the sibling index given by the "subIndex" entry in passHotData,
        /// capped at the grid's child count, and then lays out the grid again; without that key the
        /// button keeps its place. With 6 children, subIndex 2 places it at index 2 and subIndex 9
        /// at index 6.
        /// </summary>
        private void SetBtnSubIndex(ActivityInfo info,GameObject go)
        {
            if (info == null)
            {
                return;
            }
            var count = _grid.GetChildList().Count;
            string indexStr;
            if (info.passHotData.TryGetValue("subIndex", out indexStr))
            {
                var index = indexStr.ToInt32();
                if(index < count)
                {
                    count = index;
                }
                go.transform.SetSiblingIndex(count);
                _grid.Reposition();
            }
        }
    }
}
