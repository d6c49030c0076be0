/*
 * Runs a scripted dialogue panel. Init takes one of three payloads: a dialogue definition, a list
 * of entries, or a list of definitions. It may also take a hero texture map or a suspend index. It
 * flattens the payload into _dialogList, and CheckNextDialog shows the entry at a given index:
 * background, portraits through three ModelLoaders, the dialogue bar, music and screen effects.
 * Mask clicks, the one-second OnTick in auto-play, option buttons, debut animations and coroutines
 * all lead into ChectNextStep, which picks the next index from jumpStepArray, nextStep or index +
 * 1. A suspend index pauses the flow and notifies DialogManager until OnDialogRecovery resumes it,
 * and an index past the end fades the bar out and dispatches "OnComplete" to "DialogPanel".
 */
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Dialog;
using Dalnoro.App.Loader;
using Dalnoro.App.Scene;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.App.Unit;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App;


namespace Dalnoro.Module
{
    /// <summary>
    /// Logic for the hotfix item hosted by a HotfixItem component. Coroutines run on that host
    /// (hotfixPanel), so calling StopAllCoroutines on it cancels every pending fade or delayed
    /// refresh started here.
    /// </summary>
    class DialogNewPanel : IGameHotFixItemInterface
    {


       /// <summary>
       /// Entries shown in this session, in the order first shown and without duplicates (checked
       /// by reference). Init clears it and OnClickLog passes it to the log panel.
       /// </summary>
       private List<DialogItemDefinition> _readList = new List<DialogItemDefinition>();
       /// <summary>
		/// 本次对话ID
		/// </summary>
		private uint _currentDialogId;
        /// <summary>
        /// 暗色
        /// </summary>
        private Color _darkColor = new Color(0.35f, 0.35f, 0.35f, 1);
        /// <summary>
        /// 本次对话演示的脚本索引
        /// </summary>
        private int _currentIndex = 0;
        /// <summary>
        /// 播放过演示的对话下标
        /// </summary>
        private List<int> _debutIndexList = new List<int>();
        /// <summary>
        /// 挂起步骤
        /// </summary>
        private int _suspendIndex = -1;
        /// <summary>
        /// The parent UIPanel, handed to the debut group when it is created.
        /// </summary>
        private UIPanel _uiPanel;
        /// <summary>
        /// Dialogue bar created in Awake as a hotfix item. Its isShowOver and isFinish flags decide
        /// whether a click or auto-play may advance.
        /// </summary>
        private DialogNewPanelItem _currentDialogueBar;
        //左右边框
        private GameObject _leftContainer;
        /// <summary>
        /// Widgets inside the dialogue bar. When a single portrait stands on one side, ShowRole
        /// sets the opposite side's widget width to 0.
        /// </summary>
        private UIWidget _leftWidget;
        private GameObject _rightContainer;
        private UIWidget _rightWidget;

        /// <summary>
        /// Maps an effect id to the child object spawned under _effect for it. LoadEffect reuses
        /// the object to replay the same effect, and CheckNextDialog deactivates every entry before
        /// each step.
        /// </summary>
        private Dictionary<uint, GameObject> _effectDic = new Dictionary<uint, GameObject>();

        /// <summary>
        /// In auto-play, seconds after which OnTick advances even if the text or hero actor has not
        /// finished.
        /// </summary>
        private const float autoPlayInterval = 10;
        /// <summary>
        /// In auto-play, the minimum seconds an entry stays on screen after its text has finished
        /// before OnTick advances.
        /// </summary>
        private const float minInterval = 2;

        /// <summary>
        /// Seconds since the current entry was shown. OnTick adds to it and CheckNextDialog resets
        /// it to 0. OnClick ignores clicks while it is below the entry's stepTime.
        /// </summary>
        private float _passTime;

        /// <summary>
        /// 左侧模型加载器组件
        /// </summary>
        ModelLoader leftModelLoader;
        /// <summary>
        /// 右侧模型加载器组件
        /// </summary>
        ModelLoader rightModelLoader;
        /// <summary>
        /// 中间模型加载器
        /// </summary>
        ModelLoader centerModelLoader;

        /// <summary>
        /// Backdrop shown instead of bg for entries whose id is 1000 or less.
        /// </summary>
        GameObject GuideTexture;

        /// <summary>
        /// Backdrop shown for entries whose id is above 1000; GuideTexture is hidden in that case.
        /// </summary>
        GameObject bg;
        /// <summary>
        /// 左侧显示动画
        /// </summary>
        private TweenAlpha _leftAlpha;
        /// <summary>
        /// 右侧显示动画
        /// </summary>
        private TweenAlpha _rightAlpha;
        /// <summary>
        /// 左侧显示动画
        /// </summary>
        private TweenPosition _leftPos;
        /// <summary>
        /// 右侧显示动画
        /// </summary>
        private TweenPosition _rightPos;
        /// <summary>
        /// 左侧缩放动画
        /// </summary>
        private TweenScale _leftScale;
        /// <summary>
        /// 右侧缩放动画
        /// </summary>
        private TweenScale _rightScale;
        /// <summary>
        /// 中间缩放动画
        /// </summary>
        private TweenScale _centerScale;
        /// <summary>
        /// 左侧动作动画
        /// </summary>
        private TweenPosition _leftMove;
        /// <summary>
        /// 右侧动作动画
        /// </summary>
        private TweenPosition _rightMove;
        /// <summary>
        /// 中间动作动画
        /// </summary>
        private TweenPosition _centerMove;
        /// <summary>
        /// Container tween chosen by TryShowDebut. ShowDebut moves it from zero out to the debut
        /// model position, and OnBackCall plays it from there back to zero.
        /// </summary>
        private TweenPosition _moveTween;

        /// <summary>
        /// Timeout ids for per-side move callbacks, starting at -1. RemoveInitHeroTween cancels all
        /// six before a debut move starts.
        /// </summary>
        private int leftMoveFinishedBack = -1;
        private int rightMoveFinishedBack = -1;
        private int centerMoveFinishedBack = -1;

        /// <summary>
        /// End-of-move counterparts of the ids above, cancelled in the same place.
        /// </summary>
        private int leftMoveFinishedEnd = -1;
        private int rightMoveFinishedEnd = -1;
        private int centerMoveFinishedEnd = -1;

        /// <summary>
        /// 所有的对话
        /// </summary>
        private List<DialogItemDefinition> _dialogList;

        /// <summary>
        /// Loads background prefabs from "Dynamic/Bg". While enabled, its OnComplete event calls
        /// BgLoadSuccess, which picks up the background's Animator.
        /// </summary>
        private UIDynamicLoader _bgLoader;

        /// <summary>
        /// 对话时底层效果
        /// </summary>
        private GameObject _effect;

        /// <summary>
        /// Full-screen fade used when a later entry has a different bgId than the one shown before.
        /// </summary>
        private GameObject _blackObject;
        /// <summary>
        /// Flash overlay for entries with effectType 1.
        /// </summary>
        private GameObject _whiteObject;
        /// <summary>
        /// Fade overlay used at the first entry when isFirstBlack is set, and again reversed at the
        /// end of a dialogue that started with a background.
        /// </summary>
        private GameObject _blackChange;
        /// <summary>
        /// Shown only when HotDialogManager.canSkip is true, and hidden for entries with id 1000 or
        /// less.
        /// </summary>
        private GameObject _skipButton;

        //定义动画组件
        private TweenAlpha _blackAlpha;
        /// <summary>
        /// Fade tween on BlackChange's TweenBg child. Its duration sets how long the first-entry
        /// and end fades wait.
        /// </summary>
        private TweenAlpha _blackChangeAlpha;
        /// <summary>
        /// Fade tween on WhiteObject itself, replayed from the start for each flash.
        /// </summary>
        private TweenAlpha _whiteAlpha;
        /// <summary>
        /// Position tween on the Content node, so the whole content shakes. It is disabled at every
        /// step, in OnEnable and OnDisable, and by ShakeEnumerator after 0.2 seconds.
        /// </summary>
        private TweenPosition _shakePos;

        /// <summary>
        /// Background id of the last entry whose background was loaded. A different bgId on a later
        /// entry starts the black fade and reload.
        /// </summary>
        private uint _lastBgId;
        /// <summary>
        /// First speaker id for which the dialogue bar last played its slide-in, with 0 meaning no
        /// speaker. Setting it to -1 makes the next CheckDirectionType replay the slide; OnDisable,
        /// the skip button and frameType 3 all set it to -1.
        /// </summary>
        private int _lastUnitId = -1;//都是-1就重置
        private uint _lastBoxType;
        /// <summary>
        /// Hero id last placed on the left side. A new id slides in from x = -500, while the same
        /// id is placed at -420 with no entry animation. OnDisable resets it to 0.
        /// </summary>
        private uint _lastLeftUnitId;
        /// <summary>
        /// Right-side counterpart of _lastLeftUnitId, using x = 500 and 420.
        /// </summary>
        private uint _lastRightUnitId;

        /// <summary>
        /// Entry currently on screen. Coroutines read it after their wait, so they act on whatever
        /// entry is current when they resume.
        /// </summary>
        private DialogItemDefinition _def;

        /// <summary>
        /// Timeout id of OnTweenMoveBack, which runs after the debut container has returned to
        /// zero.
        /// </summary>
        private int moveFinishedBack = -1;
        /// <summary>
        /// Timeout id of OnTweenMoveEnd, which runs after the debut container has moved out.
        /// </summary>
        private int moveFinishedEnd = -1;

        /// <summary>
        /// False during a background black fade, so clicks cannot advance mid-transition.
        /// BlackReverseEnumerator sets it back after the full fade duration.
        /// </summary>
        private bool _isCanClick;
        /// <summary>
        /// Set when the first entry loads a background. At the end of the list it makes the panel
        /// play the reversed black change fade before closing.
        /// </summary>
        private bool _isEndBlack;

        /// <summary>
        /// Which portrait was last highlighted: 1 left, 2 right, 3 centre. CheckDirectionType uses
        /// it to pick the side the dialogue bar slides in from. It is not reset between entries, so
        /// an entry with no highlighted portrait keeps the earlier value.
        /// </summary>
        private byte _directionType;

        /// <summary>
        /// Filled only from the second element of an object[] passed to Init; null otherwise.
        /// </summary>
        private Dictionary<uint, uint> _heroTexReplace; //主角切换的贴图替换Dic

        /// <summary>
        /// Created on the first debut from the prefab mount, then reused and only shown or hidden.
        /// </summary>
        private DialogHeroDebutGroup _debutGroup;
        /// <summary>
        /// Source of the "DialogHeroDebutGroup" prefab used by SetDebutGroup.
        /// </summary>
        private PrefabMount _prefabMount;

        /// <summary>
        /// Option list shown for entries with jumpStepArray. Its buttons are grid children reused
        /// by position.
        /// </summary>
        private GameObject _btnListObject;
        /// <summary>
        /// Grid holding the option buttons; it is repositioned after buttons are shown or hidden.
        /// </summary>
        private UIGrid _btnGrid;
        /// <summary>
        /// Inactive template cloned when the grid has fewer children than options.
        /// </summary>
        private GameObject _btnReferObj;
        //是否挂起
        private bool _isSuspend;

        /// <summary>
        /// Added to Content in Awake. Its isEnd must be true before a click or auto-play may
        /// advance, and SpeedFinish hurries it along on an early click.
        /// </summary>
        private DialogActorHeroCtr _dialogActorHeroCtr;
        /// <summary>
        /// 背景动画组件
        /// </summary>
        private Animator _bgAnimator;
        /// <summary>
        /// 自动播放按钮
        /// </summary>
        private ToggleButton _autoPlayToggle;
        /// <summary>
        /// 是否自动播放
        /// </summary>
        private bool _isAutoPlay;
        /// <summary>
        /// 遮罩
        /// </summary>
        private GameObject _mask;
        /// <summary>
        /// Host component of this item. It runs every coroutine started here, and StopAllCoroutines
        /// on it cancels them all at once.
        /// </summary>
        HotfixItem hotfixPanel;
        /// <summary>
        /// Opens LogPanel with the entries read so far. Hidden for entries with id 1000 or less.
        /// </summary>
        private GameObject _logBtn;
        /// <summary>
        /// Log view created in Awake as a hotfix item, kept inactive until the log button is
        /// clicked.
        /// </summary>
        private DialogLogPanel LogPanel;


        public override void Awake()
        {
            // Resolves every child by fixed path, so all these names must exist in the prefab. If
            // Find returns null, the following member access throws. Note that the mask is a
            // sibling under the parent, not a child of this object.
            _mask = transform.parent.Find("mask").gameObject;
            hotfixPanel = transform.GetComponent<HotfixItem>();
            this.maskAlpha = 0.5f;
            _uiPanel = transform.parent.GetComponent<UIPanel>();
            _prefabMount = transform.parent.GetComponent<PrefabMount>();
            Transform content = transform.Find("Content");
            // The hero actor controller is added at runtime rather than read from the prefab.
            _dialogActorHeroCtr = content.AddComponent<DialogActorHeroCtr>();

            // The dialogue bar gets its own HotfixItem, and its logic object is taken from the
            // item's panel property.
            HotfixItem item = content.transform.Find("DialogueBar").AddComponent<HotfixItem>();
            item.InitWithHotfixName("DialogNewPanelItem");
            _currentDialogueBar = item.panel as DialogNewPanelItem;
            _leftWidget = _currentDialogueBar.transform.Find("LeftWidget").GetComponent<UIWidget>();
            _rightWidget = _currentDialogueBar.transform.Find("RightWidget").GetComponent<UIWidget>();
            GuideTexture = content.transform.Find("Texture (1)").gameObject;
            _leftContainer = content.transform.Find("LeftContainer").gameObject;
            _leftAlpha = _leftContainer.GetComponent<TweenAlpha>();
            _leftPos = _leftContainer.GetComponent<TweenPosition>();
            _leftScale = content.transform.Find("LeftContainer").GetComponent<TweenScale>();
            // Each portrait loader is parented to its container, so flipping or moving the
            // container flips or moves the model. Setting sortingOrderOffset to 2 lifts the models
            // in draw order.
            leftModelLoader = new ModelLoader();
            leftModelLoader.parent = _leftContainer;
            leftModelLoader.sortingOrderOffset = 2;
            _leftMove = _leftContainer.transform.Find("Container").GetComponent<TweenPosition>();
            _rightContainer = content.transform.Find("RightContainer").gameObject;
            _rightAlpha = _rightContainer.GetComponent<TweenAlpha>();
            _rightPos = _rightContainer.GetComponent<TweenPosition>();
            _rightScale = content.transform.Find("RightContainer").GetComponent<TweenScale>();
            rightModelLoader = new ModelLoader();
            rightModelLoader.parent = _rightContainer;
            rightModelLoader.sortingOrderOffset = 2;
            _rightMove = _rightContainer.transform.Find("Container").GetComponent<TweenPosition>();
            _centerScale = content.transform.Find("CenterContainer").GetComponent<TweenScale>();
            centerModelLoader = new ModelLoader();
            // The centre loader is parented to the object that carries the centre scale tween.
            centerModelLoader.parent = _centerScale.gameObject;
            centerModelLoader.sortingOrderOffset = 2;
            _centerMove = _centerScale.transform.Find("Container").GetComponent<TweenPosition>();

            // Draw layers from low to high: dialogue bar 3; effects and option list 4; skip, log
            // and auto buttons 5; log panel 6.
            content.Find("DialogueBar").GetComponent<UIPanel>().addOrder = 3;
            transform.Find("SkipObject").GetComponent<UIPanel>().addOrder = 5;
            transform.Find("LogObject").GetComponent<UIPanel>().addOrder = 5;
            _skipButton = transform.Find("SkipObject/SkipButton").gameObject;
            _bgLoader = transform.Find("Bg").AddComponent<UIDynamicLoader>();
            _bgLoader.offsetOrder = 1;
            _effect = content.transform.Find("Effect").gameObject;

            _blackObject = content.transform.Find("Effect/BlackObject").gameObject;
            _whiteObject = content.transform.Find("Effect/WhiteObject").gameObject;
            _blackChange = content.transform.Find("Effect/BlackChange").gameObject;
            // All three overlays start inactive. CheckNextDialog and the coroutines turn them on
            // only while a transition runs.
            _whiteObject.SetActive(false);
            _blackObject.SetActive(false);
            _blackChange.SetActive(false);
            // The white fade tween sits on WhiteObject itself, while the black tweens are on the
            // TweenBg child of each black overlay.
            _whiteAlpha = content.transform.Find("Effect/WhiteObject").GetComponent<TweenAlpha>();
            _blackAlpha = _blackObject.transform.Find("TweenBg").GetComponent<TweenAlpha>();
            _blackChangeAlpha = _blackChange.transform.Find("TweenBg").GetComponent<TweenAlpha>();
            _whiteAlpha.GetComponent<UIPanel>().addOrder = 4;
            _blackObject.GetComponent<UIPanel>().addOrder = 4;
            _blackChange.GetComponent<UIPanel>().addOrder = 4;
            // The shake tween is taken from Content, so shaking moves every portrait and the bar
            // together.
            _shakePos = content.GetComponent<TweenPosition>();

            _btnListObject = transform.Find("SelectList").gameObject;
            _btnListObject.GetComponent<UIPanel>().addOrder = 4;
            _btnGrid = _btnListObject.transform.Find("Grid").gameObject.GetComponent<UIGrid>();
            _btnReferObj = _btnListObject.transform.Find("SelectItem").gameObject;
            // The option list stays hidden until a branching entry. The template stays inactive,
            // so only its clones are shown.
            _btnListObject.SetActive(false);
            _btnGrid.gameObject.SetActive(true);
            _btnReferObj.SetActive(false);
            transform.Find("AutoObject").GetComponent<UIPanel>().addOrder = 5;
            _autoPlayToggle = transform.Find("AutoObject/AutoButton").GetComponent<ToggleButton>();
            _logBtn = transform.Find("LogObject/LogButton").gameObject;
           
            // The log panel is built as a hotfix item with panel order 6, above the button layer
            // at 5.
            HotfixItem logItem = transform.Find("DialogLogPanel").AddComponent<HotfixItem>();
            UIUtil.UpdatePanelOrder(logItem.gameObject.GetComponent<UIPanel>(), 6);
            logItem.InitWithHotfixName("DialogLogPanel");
            LogPanel = logItem.panel as DialogLogPanel;
            
            
            LogPanel.gameObject.SetActive(false);
            bg= transform.Find("NewBg").gameObject;
        }

        /// <summary>
        /// 初始化播放列表
        /// </summary>
        public void Init(object obj = null, bool isResume = false)
        {
            // Resets all per-session state before parsing the payload, so a reused panel never
            // carries entries, overlays, the texture map, the suspend index or the end fade over
            // from an earlier dialogue.
            LogPanel.gameObject.SetActive(false);
            SetBgLoaderposition();
            TimeScaleManager.ClearTimeScale();
            _debutIndexList.Clear();
            _rightContainer.gameObject.SetActive(false);
            _whiteObject.SetActive(false);
            _blackObject.SetActive(false);
            _blackChange.SetActive(false);
            _skipButton.SetActive(false);
            _dialogList = null;
            _currentDialogId = 0;
            _heroTexReplace = null;
            _isEndBlack = false;
            
            _suspendIndex = -1;
            // An object[] carries the payload at element 0. Element 1, if present, is either a
            // Dictionary<uint, uint> texture map or an int suspend index; any other type is
            // ignored. For example, new object[] { def, 5 } makes the panel suspend when it would
            // move to index 5.
            if (obj is object[])
            {
                var objs = obj as object[];
                obj = objs[0];
                if(objs.Length >= 2)
                {
                    if (objs[1] is Dictionary<uint, uint>)
                    {
                        _heroTexReplace = objs[1] as Dictionary < uint, uint>;
                    }
                    else if (objs[1] is int)
                    {
                        _suspendIndex = (int)objs[1];
                    }
                }
            }

            // Three payload shapes are accepted. A DialogDefinition gives its own list and id. A
            // List<DialogItemDefinition> gives the id of its first item. A List<DialogDefinition>
            // gives its lists joined in order, for example 3 and 4 entries making indexes 0 to 6,
            // with the id of the first definition. Any other value leaves _dialogList null and
            // nothing is shown.
            if (obj is DialogDefinition)
            {
                
                var dialogDef = obj as DialogDefinition;
                _dialogList = dialogDef.dialogList;
                _currentDialogId = dialogDef.id;
            }
            else if (obj is List<DialogItemDefinition>)
            {
                _dialogList = obj as List<DialogItemDefinition>;
                // An empty list is still kept, but _currentDialogId stays 0.
                if (_dialogList is List<DialogItemDefinition> && _dialogList.Count > 0)
                    _currentDialogId = _dialogList[0].id;
            }
            else if (obj is List<DialogDefinition>)
            {
                var dialogDef = obj as List<DialogDefinition>;
                // An empty list of definitions leaves _dialogList null.
                if (dialogDef.Count > 0)
                {
                    _dialogList = new List<DialogItemDefinition>();
                    for (int i = 0; i < dialogDef.Count; i++)
                    {
                        _dialogList.AddRange(dialogDef[i].dialogList);
                    }
                    _currentDialogId = dialogDef[0].id;
                }
            }

            // Set to -1 before the first display; CheckNextDialog(0, true) then moves it to 0.
            _currentIndex = -1;
            _readList.Clear();
            _dialogActorHeroCtr.Hide();
            if (_dialogList != null)
            {
                // The first entry takes the isFrist path, which loads its background directly
                // instead of through the black transition. An empty _dialogList fails the index <
                // Count test and goes straight to the end branch, closing the panel.
                CheckNextDialog(0, true);
                
            }

        }

        /// <summary>
        /// 关闭对话
        /// </summary>
        public void OnClose(GameObject button = null)
        {
            // Closes at once with no fade-out, after stopping auto-play ticks so OnTick cannot
            // advance a closed panel.
            Tick.RemoveFixedSecondsInvoke(OnTick);
            UIManager.DispatchEvent("DialogPanel", "OnComplete");
        }

        public override void OnDestory()
        {
            // Removes the auto-play tick in case the item is destroyed while still registered.
            Tick.RemoveFixedSecondsInvoke(OnTick);
        }

        public override void OnDisable()
        {
            
            // Undoes everything OnEnable attached and clears per-open state. Calling
            // TryPlayMusic(null) restores the scene music if the dialogue changed it. Zeroing the
            // last ids makes the next opening slide portraits and the bar in again.
            _dialogActorHeroCtr.Hide();
            TryPlayMusic(null);
            _bgLoader.OnComplete -= BgLoadSuccess;
            DialogManager.OnDialogRecovery -= OnDialogRecovery;
            TimeScaleManager.LoadFightSceneTimeScale(); //恢复战斗场景设置的倍速
            _def = null;
            _lastUnitId = -1;
            _lastLeftUnitId = 0;
            _lastRightUnitId = 0;
            _shakePos.enabled = false;
            // Cancels any fade or delayed refresh still waiting, so none of them touches the panel
            // after it closes.
            hotfixPanel.StopAllCoroutines();
            Tick.RemoveFixedSecondsInvoke(OnTick);
            RemoveTweenCallback(ref moveFinishedBack);
            UIEventListener.Get(_mask).onClick -= OnClick;
            UIEventListener.Get(_skipButton).onClick -= OnSkipBtnClick;
            centerModelLoader.Clear();
            rightModelLoader.Clear();
            leftModelLoader.Clear();
            // Hides a debut left open, so it does not reappear on the next opening.
            if (_debutGroup != null)
            {
                _debutGroup.gameObject.SetActive(false);
            }
            UIEventListener.Get(_autoPlayToggle.gameObject).onClick -= OnClickAuto;
            UIEventListener.Get(_logBtn).onClick-=OnClickLog;
        }

        public override void OnEnable()
        {
            
            // Each subscription here has a matching removal in OnDisable, so repeated enable and
            // disable cycles keep exactly one handler each.
            _bgLoader.OnComplete += BgLoadSuccess;
            DialogManager.OnDialogRecovery += OnDialogRecovery;
            _shakePos.enabled = false;
            UIEventListener.Get(_mask).onClick += OnClick;
            UIEventListener.Get(_skipButton).onClick += OnSkipBtnClick;
            UIEventListener.Get(_autoPlayToggle.gameObject).onClick += OnClickAuto;
            UIEventListener.Get(_logBtn).onClick+=OnClickLog;
        }

        public override void Start()
        {


        }

        /// <summary>
        /// 设置背景屏幕适配
        /// </summary>
        private void SetBgLoaderposition()
        {
            
        }




        /// <summary>
        /// 设置主角登场组的显示
        /// </summary>
        private void SetDebutGroup()
        {
            // The group is created once. Its parent is deactivated while the child is added and
            // while the callback and panel are set, so the new object's Awake and OnEnable run
            // only after those fields are filled.
            if (_debutGroup == null)
            {
                GameObject debutParent = transform.Find("DebutGroup").gameObject;
                debutParent.SetActive(false);
                _debutGroup = NGUITools.AddChild(debutParent, _prefabMount.GetGameObject("DialogHeroDebutGroup")).GetComponent<DialogHeroDebutGroup>();
                _debutGroup.OnBackCall += OnBackCall;
                _debutGroup.uiPanel = _uiPanel;
                debutParent.SetActive(true);
            }
            _debutGroup.gameObject.SetActive(true);
            // Content stays hidden until OnTweenMoveEnd, after the container has moved out.
            _debutGroup.showContent = false;
        }

        /// <summary>
        /// Called by the debut group when it closes. If more entries follow, the container plays
        /// from the debut position back to zero, and OnTweenMoveBack continues the flow after delay
        /// plus duration. On the last entry the flow continues at once.
        /// </summary>
        private void OnBackCall()
        {
            _debutGroup.showContent = false;
            _debutGroup.gameObject.SetActive(false);
            RemoveTweenCallback(ref moveFinishedEnd);

            // With 5 entries, indexes 0 to 3 animate back first, while index 4 moves on
            // immediately.
            if (_dialogList != null && _currentIndex < _dialogList.Count - 1)
            {
                RemoveTweenCallback(ref moveFinishedBack);
                RemoveInitHeroTween();
                moveFinishedBack = Tick.AddTimeoutInvoke(OnTweenMoveBack, _moveTween.delay + _moveTween.duration);

                // Reverses the move by swapping endpoints: from takes the old target and the new
                // target is zero.
                _moveTween.from = _moveTween.to;
                _moveTween.to = Vector3.zero;
                _moveTween.ResetToBeginning();
                _moveTween.PlayForward();
            }
            else
            {
                ChectNextStep();
            }
        }

        /// <summary>
        /// Cancels a scheduled timeout through HotfixUIUtil, which takes the id by reference.
        /// </summary>
        public void RemoveTweenCallback(ref int callbackId)
        {
            HotfixUIUtil.RemoveTickTimeOutTime(ref callbackId);
        }

        /// <summary>
        /// Cancels all six per-side timeouts so none of them fires while a debut move is running.
        /// </summary>
        private void RemoveInitHeroTween()
        {
            RemoveTweenCallback(ref leftMoveFinishedBack);
            RemoveTweenCallback(ref rightMoveFinishedBack);
            RemoveTweenCallback(ref centerMoveFinishedBack);
            RemoveTweenCallback(ref leftMoveFinishedEnd);
            RemoveTweenCallback(ref rightMoveFinishedEnd);
            RemoveTweenCallback(ref centerMoveFinishedEnd);
        }

        /// <summary>
        /// Resumes the normal step flow once the container is back in place.
        /// </summary>
        private void OnTweenMoveBack()
        {
            ChectNextStep();
        }

        /// <summary>
        /// Central advance, used by clicks, auto-play, the debut return and recovery. Coroutines
        /// are stopped first, so a delayed refresh from the entry being left cannot overwrite the
        /// next one. After that, the first matching rule decides the next step: a pending debut,
        /// branching options, an explicit nextStep, or the next index.
        /// </summary>
        private void ChectNextStep()
        {
            hotfixPanel.StopAllCoroutines();
            _blackChange.SetActive(false);

            // A debut for the current entry plays after its text and before moving on.
            // TryShowDebut records the index first, so when OnBackCall calls this method again,
            // the debut is skipped and the flow advances.
            if (TryShowDebut(false)) return;

            // Branching entries: auto-play takes the first option, while manual play shows the
            // option buttons and waits.
            if (_def.jumpStepArray != null && _def.jumpStepArray.Length > 0)
            {
                if (_isAutoPlay)
                {
                    // Looks up the option's step within the same dialog id. FindIndex gives -1
                    // when no entry matches, and CheckNextDialog treats -1 as the end of the
                    // dialogue.
                    var step = _dialogList.FindIndex(x => x.id == _def.id && x.step == _def.jumpStepArray[0]); //选择第一项
                    CheckNextDialog(step);
                }
                else
                {
                    ShowJumpStep();
                }
            }
            else if (_def.nextStep > 0) //跳转到指定步骤
            {
                // A nextStep that is not found gives -1 and likewise ends the dialogue.
                var step = _dialogList.FindIndex(x => x.id == _def.id && x.step == _def.nextStep);

                // If the target is the suspend index, the suspend event is raised once and the
                // panel stays on the current entry. OnDialogRecovery clears the flag and the index
                // and calls this method again, which then advances. While _isSuspend is set,
                // neither this branch nor the next one advances.
                if (step == _suspendIndex && _isSuspend == false)
                {
                    _isSuspend = true;
                    DialogManager.DispatchDialogSuspend(_suspendIndex);
                }

                if (!_isSuspend)
                {
                    CheckNextDialog(step, false);
                    return;
                }
            }
            else//普通自动播放下一步
            {
                // Same check for sequential play. For example, with _suspendIndex 5 and
                // _currentIndex 4, the suspend event is raised, and after recovery
                // CheckNextDialog(5) runs.
                if (_currentIndex + 1 == _suspendIndex && _isSuspend == false)
                {
                    _isSuspend = true;
                    DialogManager.DispatchDialogSuspend(_suspendIndex);
                }

                if (!_isSuspend)
                {
                    CheckNextDialog(_currentIndex + 1);
                    return;
                }

            }
        }

        /// <summary>
        /// 显示选择的步骤
        /// </summary>
        private void ShowJumpStep()
        {
            // Finishes the text at once, then fills one button per option, reusing grid children
            // by position and cloning the template when more are needed. jumpTitleArray is read at
            // the same index, so it must be at least as long as jumpStepArray.
            _currentDialogueBar.gameObject.SetActive(true);
            _currentDialogueBar.FinishType();
            _btnListObject.SetActive(true);
            int len = _def.jumpStepArray.Length;
            for (int i = 0; i < len; i++)
            {
                Transform btnTransform = null;
                if (i < _btnGrid.transform.childCount)
                {
                    btnTransform = _btnGrid.transform.GetChild(i);
                }
                else
                {
                    btnTransform = NGUITools.AddChild(_btnGrid.gameObject, _btnReferObj).transform;
                    btnTransform.AddComponent<UIEventListener>();
                }
                btnTransform.gameObject.SetActive(true);
                // The step number is stored as the button's name and parsed back in
                // OnSelectJumpStep.
                btnTransform.gameObject.name = _def.jumpStepArray[i].ToString();
                btnTransform.gameObject.GetComponentInChildren<UILabel>().text = _def.jumpTitleArray[i];
                // Clearing before adding leaves each reused button with a single click handler.
                UIEventListener.Get(btnTransform.gameObject).Clear();
                UIEventListener.Get(btnTransform.gameObject).onClick += OnSelectJumpStep;
            }
            // Leftover buttons from a longer earlier list are hidden and their handlers removed.
            for (int i = len; i < _btnGrid.transform.childCount; i++)
            {
                var child = _btnGrid.transform.GetChild(i);
                UIEventListener.Get(child.gameObject).Clear();
                child.gameObject.SetActive(false);
            }

            _btnGrid.Reposition();
        }
        /// <summary>
        /// 选中跳转选项
        /// </summary>
        /// <param name="obj"></param>
        private void OnSelectJumpStep(GameObject obj)
        {
            // Finds the chosen step within the same dialog id. A step with no match gives -1,
            // which ends the dialogue.
            var step = int.Parse(obj.name);
            // Sends an event whose value joins the dialog id and the step, for example "1203_4".
            TalkingDataManager.OnEvent("对话选择", "id", _currentDialogId + "_" + step);
            var newIndex = _dialogList.FindIndex(x => x.id == _def.id && x.step == step);
            CheckNextDialog(newIndex);
        }

        /// <summary>
        /// 检查下一个对话
        /// </summary>
        /// <param name="curIndex"></param>
        private void CheckNextDialog(int curIndex, bool isFrist = false)
        {
            // Shows the entry at curIndex or ends the dialogue. Effects and options from the
            // previous step are hidden first. Bar flags, clickability, the shake and the elapsed
            // time are then reset, and the one-second OnTick is re-registered.
            foreach (KeyValuePair<uint, GameObject> kvp in _effectDic)
            {
                var effect = kvp.Value;
                if (effect != null)
                {
                    effect.SetActive(false);
                }
            }

            _btnListObject.SetActive(false);
            if (_dialogList != null)
            {
                _leftMove.gameObject.SetActive(true);
                _rightMove.gameObject.SetActive(true);
                _centerMove.gameObject.SetActive(true);
                _effect.gameObject.SetActive(true);
                _currentDialogueBar.gameObject.SetActive(true);
                _currentDialogueBar.isShowOver = false;
                _currentDialogueBar.isFinish = false;
                _shakePos.enabled = false;
                _isCanClick = true;
                _currentIndex = curIndex;
                _passTime = 0;
                // Removing before adding keeps a single tick registration, which restarts on every
                // step.
                Tick.RemoveFixedSecondsInvoke(OnTick);
                Tick.AddFixedSecondsInvoke(OnTick, 1);


                // Both -1 and an index past the end reach the end branch below.
                if (_currentIndex != -1 && _currentIndex < _dialogList.Count)
                {
                    _def = _dialogList[_currentIndex];

                    // Entries with id up to 1000 use GuideTexture and hide the skip and log
                    // buttons. Larger ids show bg and log, with skip following canSkip.
                    if (_def.id <= 1000)
                    {
                        GuideTexture.gameObject.SetActive(true);
                        bg.SetActive(false);
                        _skipButton.SetActive(false);
                        _logBtn.SetActive(false);
                    }
                    else
                    {
                        _skipButton.SetActive(HotDialogManager.canSkip);
                        _logBtn.SetActive(true);
                        bg.SetActive(true);
                        GuideTexture.gameObject.SetActive(false);
                    }
                    
                    if(_def != null)
                    {
                        // Keeps the read log free of duplicates when a branch revisits an entry.
                        if (!_readList.Contains(_def))
                        {
                            _readList.Add(_def);
                        }
                        TryPlayMusic(_def);
                        // On the first entry, a background is loaded directly, with the black
                        // change fade shown only if isFirstBlack is set. Its id is stored in
                        // _lastBgId, so later entries fade only when the background changes. With
                        // no background, the loader is hidden.
                        if (isFrist) //第一句话
                        {
                            if (_def.bgId > 0)
                            {
                                // Only a dialogue that starts with a background gets the reversed
                                // black fade at its end.
                                _isEndBlack = true;
                                _blackChange.SetActive(_def.isFirstBlack);
                                _skipButton.SetActive(HotDialogManager.canSkip);
                                _blackChangeAlpha.PlayForward();
                                // BlackChangeStart hides the overlay after one fade duration.
                                hotfixPanel.StartCoroutine(BlackChangeStart());
                                _bgLoader.gameObject.SetActive(true);
                                _bgAnimator = null;
                                _bgLoader.Init("Dynamic/Bg", _def.bgId, true);
                            }
                            else
                            {
                                _skipButton.SetActive(HotDialogManager.canSkip);
                                _bgLoader.gameObject.SetActive(false);
                            }
                            RefreshHeadIcon(_def.unitId, _def.direction,_def.heros, _def.reversal, _def.frameType, _def.isTweenStart);
                            _currentDialogueBar.Refresh(_def);
                            _lastBgId = _def.bgId;
                        }
                        else
                        {
                            // For later entries the rule is: a background change first (its
                            // coroutine applies the effect and refreshes mid-fade), then
                            // effectType, then a plain refresh. White and shake delay the refresh
                            // until their coroutine runs; background animations and other effects
                            // refresh inside their methods.
                            if (_def.bgId != _lastBgId)//更换场景背景
                            {
                                _blackObject.SetActive(true);
                                hotfixPanel.StartCoroutine(BlackForwardEnumerator());
                                hotfixPanel.StartCoroutine(BlackReverseEnumerator());
                                // The forward coroutine swaps the content at half the fade, and
                                // the reverse one re-enables clicks at the full duration. For a
                                // 1-second fade, content changes at 0.5 seconds and clicks return
                                // at 1 second.
                                _isCanClick = false;
                                _blackAlpha.ResetToBeginning();
                                _blackAlpha.PlayForward();
                            }
                            else if (_def.effectType > 0)
                            {
                                if (_def.effectType == 1)
                                {
                                    _whiteObject.SetActive(true);
                                    hotfixPanel.StartCoroutine(WhiteEnumerator());
                                    _whiteAlpha.ResetToBeginning();
                                    _whiteAlpha.PlayForward();
                                }
                                else if (_def.effectType == 2)
                                {

                                    hotfixPanel.StartCoroutine(ShakeEnumerator());
                                    _shakePos.ResetToBeginning();
                                    _shakePos.PlayForward();

                                }
                                else if (DialogEffectType.IsBgAnimator(_def.effectType))//对话演示动画特效
                                {

                                    PlayBgAnimator();//这里还会有刷新

                                }
                                else //其他特效
                                {
                                    // Any other positive effect id is loaded as an effect prefab.
                                    LoadEffect(_def.effectType);
                                }
                            }
                            else
                            {
                                RefreshHeadIcon(_def.unitId, _def.direction,_def.heros, _def.reversal, _def.frameType, _def.isTweenStart);
                                _currentDialogueBar.Refresh(_def);
                            }
                        }
                    }
                    

                }
                else
                {
                    // End of the list. A dialogue that began with a background fades to black in
                    // reverse first and closes in BlackChangeEnd; otherwise ticks stop and the bar
                    // retracts at once.
                    if (_isEndBlack)
                    {
                        _blackChange.SetActive(true);
                        _blackChangeAlpha.PlayReverse();
                        hotfixPanel.StartCoroutine(BlackChangeEnd());
                        _isEndBlack = false;
                    }
                    else
                    {
                        Tick.RemoveFixedSecondsInvoke(OnTick);
                        PlayAllTweenReverse();
                    }

                }
            }
        }




        /// <summary>
        /// Starts a hero debut for the current entry once per index. It needs a nonzero intHero, an
        /// introduce other than -1, and more heros than introduce. With one hero, direction picks
        /// the container (0 left, 1 right, otherwise centre). With two, introduce 0 picks left and
        /// any other value picks right. Other hero counts return false.
        /// </summary>
        private bool TryShowDebut(bool isFrist)
        {
            if (_debutIndexList.IndexOf(_currentIndex) < 0 && (isFrist == false) && _currentIndex < _dialogList.Count)
            {
                DialogItemDefinition _curdef = _dialogList[_currentIndex];
                if (_curdef.intHero != 0 && _curdef.introduce != -1 && _curdef.heros != null && _curdef.heros.Length > _curdef.introduce)
                {
                    // Recorded before showing, so the second ChectNextStep call after the debut
                    // closes passes straight through.
                    _debutIndexList.Add(_currentIndex);
                    SetDebutGroup();
                    _debutGroup.heroId = _curdef.intHero;
                    if (_curdef.heros.Length == 1)
                    {
                        if (_curdef.direction == 0)
                        {
                            _moveTween = _leftMove;
                            ShowDebut();
                            return true;
                        }
                        else if (_curdef.direction == 1)
                        {
                            _moveTween = _rightMove;
                            ShowDebut();
                            return true;
                        }
                        else
                        {
                            _moveTween = _centerMove;
                            ShowDebut();
                            return true;
                        }

                    }
                    else if (_curdef.heros.Length == 2)
                    {
                        if (_curdef.introduce == 0)
                        {
                            _moveTween = _leftMove;
                            ShowDebut();
                            return true;
                        }
                        else
                        {
                            _moveTween = _rightMove;
                            ShowDebut();
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Stops auto-play ticks for the debut; the next CheckNextDialog registers them again. The
        /// model is moved under the container's parent so its localPosition and the tween share one
        /// space. The tween runs from zero to that position, with OnTweenMoveEnd scheduled after
        /// delay plus duration.
        /// </summary>
        private void ShowDebut()
        {
            Tick.RemoveFixedSecondsInvoke(OnTick);
            _moveTween.from = Vector3.zero;
            _debutGroup.model.parent = _moveTween.transform.parent;
            _moveTween.to = _debutGroup.model.localPosition;
            RemoveTweenCallback(ref moveFinishedEnd);
            RemoveInitHeroTween();
            moveFinishedEnd = Tick.AddTimeoutInvoke(OnTweenMoveEnd, _moveTween.duration + _moveTween.delay);
            _moveTween.ResetToBeginning();
            _moveTween.PlayForward();
            // Only the container being debuted stays active.
            _leftMove.gameObject.SetActive(_moveTween == _leftMove);
            _rightMove.gameObject.SetActive(_moveTween == _rightMove);
            _centerMove.gameObject.SetActive(_moveTween == _centerMove);
        }

        private void OnTweenMoveEnd()
        {
            // The timeout can fire after the panel has closed, so the content is shown only while
            // the panel is still active.
            if (gameObject.activeInHierarchy)
            {
                _debutGroup.gameObject.SetActive(true);
                _debutGroup.showContent = true;
                _debutGroup.Init();

                // Hides the effects and the dialogue bar while the debut content is on screen.
                _effect.gameObject.SetActive(false);
                _currentDialogueBar.gameObject.SetActive(false);

            }
        }




        void OnClick(GameObject go)
        {
            // Clicks are ignored until the entry has been up for its stepTime seconds, as counted
            // by OnTick.
            if (_passTime < _def.stepTime)
                return;
            // Two-click behaviour: the first click finishes typing and the hero actor, and once
            // both are done and no fade blocks clicks, the next click advances.
            if (_currentDialogueBar != null && _currentDialogueBar.isShowOver && _isCanClick && _dialogActorHeroCtr.isEnd)
            {
                ChectNextStep();
            }
            else
            {
                _dialogActorHeroCtr.SpeedFinish();
                _currentDialogueBar.FinishType();
            }

        }

        private void OnClickAuto(GameObject go)
        {
            // Flips auto-play and mirrors the state on the toggle and the dialogue bar.
            _isAutoPlay = !_isAutoPlay;
            _autoPlayToggle.selected = _isAutoPlay;
            _currentDialogueBar.SetAuto(_isAutoPlay);
        }

        //自动播放
        private void OnTick(float delta)
        {
            // Called once per second. The && conditions bind before ||, so auto-play advances when
            // the bar has finished, at least 2 seconds have passed and the actor is done, or in
            // any case once 10 seconds have passed. Text finishing at 1 second therefore advances
            // at 2; text still typing advances at 10.
            _passTime += delta;
            if (_isAutoPlay)
            {
                if (_currentDialogueBar != null && _currentDialogueBar.isFinish && _passTime >= minInterval && _dialogActorHeroCtr.isEnd ||
                    _passTime >= autoPlayInterval)
                {
                    ChectNextStep();
                }
            }
        }

        private void OnDialogRecovery()
        {
            // Clears the suspend so ChectNextStep, which left the panel on the current entry, now
            // moves to the suspended index.
            _isSuspend = false;
            _suspendIndex = -1;
            ChectNextStep();
        }




        /// <summary>
        /// 刷新头像
        /// </summary>
        protected void RefreshHeadIcon(uint[] unitId, byte direction, int[] heros, uint[] reversal, uint frameType, bool isTweenStart)
        {
            // Hero entries map as follows: 0 becomes the player's current show drawing (through the
            // replacement map), -1 becomes 0, and other values pass through. For example, {0, 12}
            // becomes {showDrawId, 12}.
            uint[] heroResId = null;
            if (heros != null)
            {
                heroResId = new uint[heros.Length];
                for (int i = 0; i < heros.Length; i++)
                {
                    if (heros[i] == 0)
                    {
                        heroResId[i] = GetHrtoTex(UserManager.showDrawId);
                    }
                    else if (heros[i] == -1)
                    {
                        heroResId[i] = 0;
                    }
                    else
                    {
                        heroResId[i] = (uint)heros[i];
                    }
                }
            }
            // Portraits are laid out unless the project setting hides them. The hero actor
            // controller is shown for the entry either way.
            if (!ProjectDefined.GetInstance().hideShowTex)
                ShowRole(unitId, direction, heroResId, reversal, frameType, isTweenStart);
            _dialogActorHeroCtr.Show(_def);
        }





        //显示角色
        private void ShowRole(uint[] pictureId, byte direction, uint[] heros, uint[] reversal, uint frameType, bool isTweenStart)
        {
            //heros为空时使用pictureId
            if (heros == null || heros.Length == 0)
            {
                // With heros empty, every shown id comes from pictureId, so each portrait counts
                // as speaking and is highlighted.
                heros = pictureId;
            }

            // Each call starts with all three containers inactive, and the centre one is kept
            // inactive.
            _leftContainer.gameObject.SetActive(false);
            _rightContainer.gameObject.SetActive(false);
            centerModelLoader.parent.SetActive(false);//暂时屏蔽掉中间的角色

            if (heros != null)
            {
                // A single hero goes to the side given by direction: 0 left, 1 right, anything
                // else centre.
                if (heros.Length == 1)
                {
                    if (direction == 0)
                    {
                        _rightWidget.width = 0;
                        leftModelLoader.Clear();
                        // A hero new to this side starts at x = -500 and plays the fade and
                        // slide-in. The same hero as last time is placed at x = -420 with no entry
                        // animation.
                        if (_lastLeftUnitId != heros[0])
                        {
                            leftModelLoader.parent.transform.localPosition = new Vector3(-500, 0, 0);
                            leftModelLoader.RefreshModel(heros[0]);
                            PlayLeftUnit();
                            _lastLeftUnitId = heros[0];
                        }
                        else
                        {
                            leftModelLoader.parent.transform.localPosition = new Vector3(-420, 0, 0);
                            leftModelLoader.RefreshModel(heros[0]);
                        }

                        // A hero id listed in reversal is mirrored with a negative x scale.
                        if (reversal != null && Array.IndexOf(reversal, heros[0]) != -1)
                        {
                            _leftContainer.transform.localScale = new Vector3(-1, 1, 1);
                        }
                        else
                        {
                            _leftContainer.transform.localScale = new Vector3(1, 1, 1);
                        }

                        // A hero missing from pictureId is darkened and plays the scale tween
                        // forward. A hero listed there is shown white, plays it in reverse and
                        // becomes the highlighted side.
                        if (pictureId == null || Array.IndexOf(pictureId, heros[0]) == -1)
                        {
                            leftModelLoader.SetColor(_darkColor);
                            _leftScale.PlayForward();
                        }
                        else
                        {
                            leftModelLoader.SetColor(Color.white);
                            _directionType = 1;
                            _leftScale.PlayReverse();
                        }

                        
                    }
                    else if (direction == 1)
                    {
                        _leftWidget.width = 0;
                        rightModelLoader.Clear();
                        // Right side works like the left: a new hero starts at x = 500 with the
                        // slide-in, and the same hero is placed at 420.
                        if (_lastRightUnitId != heros[0])
                        {
                            rightModelLoader.parent.transform.localPosition = new Vector3(500, 0, 0);
                            rightModelLoader.RefreshModel(heros[0]);
                            PlayRightUnit();
                            _lastRightUnitId = heros[0];
                        }
                        else
                        {
                            rightModelLoader.parent.transform.localPosition = new Vector3(420, 0, 0);
                            rightModelLoader.RefreshModel(heros[0]);
                        }
                        if (reversal != null && Array.IndexOf(reversal, heros[0]) != -1)
                        {
                            _rightContainer.transform.localScale = new Vector3(-1, 1, 1);
                        }
                        else
                        {
                            _rightContainer.transform.localScale = new Vector3(1, 1, 1);
                        }

                        if (pictureId == null || Array.IndexOf(pictureId, heros[0]) == -1)
                        {
                            rightModelLoader.SetColor(_darkColor);
                            _rightScale.PlayForward();
                        }
                        else
                        {
                            rightModelLoader.SetColor(Color.white);
                            _directionType = 2;
                            _rightScale.PlayReverse();
                        }

                        
                    }
                    else
                    {
                        //中间暂时不显示
                        centerModelLoader.Clear();
                        // The centre model is still loaded, tinted and scaled even though its
                        // container stays inactive.
                        centerModelLoader.RefreshModel(heros[0]);
                        if (reversal != null && Array.IndexOf(reversal, heros[0]) != -1)
                        {
                            centerModelLoader.parent.transform.localScale = new Vector3(-1, 1, 1);
                        }
                        else
                        {
                            centerModelLoader.parent.transform.localScale = new Vector3(1, 1, 1);
                        }
                        if (pictureId == null || Array.IndexOf(pictureId, heros[0]) == -1)
                        {
                            centerModelLoader.SetColor(_darkColor);
                            _centerScale.PlayForward();
                        }
                        else
                        {
                            centerModelLoader.SetColor(Color.white);
                            _directionType = 3;
                            _centerScale.PlayReverse();
                        }


                        
                    }
                }
                else if (heros.Length == 2)
                {
                    //0 就是左边
                    leftModelLoader.Clear();
                    rightModelLoader.Clear();
                    rightModelLoader.parent.transform.localPosition = new Vector3(520, 0, 0);
                    if (_lastLeftUnitId != heros[0])
                    {
                        leftModelLoader.parent.transform.localPosition = new Vector3(-500, 0, 0);
                        leftModelLoader.RefreshModel(heros[0]);
                        
                        PlayLeftUnit();
                        _lastLeftUnitId = heros[0];
                    }
                    else
                    {
                        leftModelLoader.parent.transform.localPosition = new Vector3(-420, 0, 0);
                        leftModelLoader.RefreshModel(heros[0]);
                    }

                    if (_lastRightUnitId != heros[1])
                    {
                        rightModelLoader.parent.transform.localPosition = new Vector3(500, 0, 0);
                        rightModelLoader.RefreshModel(heros[1]);
                        
                        PlayRightUnit();
                        _lastRightUnitId = heros[1];
                    }
                    else
                    {
                        rightModelLoader.parent.transform.localPosition = new Vector3(420, 0, 0);
                        rightModelLoader.RefreshModel(heros[1]);
                    }

                    // The loader parents are the containers themselves, so this mirrors the whole
                    // side.
                    if (reversal != null && Array.IndexOf(reversal, heros[0]) != -1)
                    {
                        leftModelLoader.parent.transform.localScale = new Vector3(-1, 1, 1);
                    }
                    else
                    {
                        leftModelLoader.parent.transform.localScale = new Vector3(1, 1, 1);
                    }

                    if (reversal != null && Array.IndexOf(reversal, heros[1]) != -1)
                    {
                        rightModelLoader.parent.transform.localScale = new Vector3(-1, 1, 1);
                    }
                    else
                    {
                        rightModelLoader.parent.transform.localScale = new Vector3(1, 1, 1);
                    }

                    if (pictureId == null || Array.IndexOf(pictureId, heros[0]) == -1) //index==-1为深色，反之为高亮
                    {
                        leftModelLoader.SetColor(_darkColor);
                        _leftScale.PlayForward();
                    }
                    else
                    {
                        leftModelLoader.SetColor(Color.white);
                        _directionType = 1;
                        _leftScale.PlayReverse();
                    }
                    // If both heroes are speaking, _directionType ends as 2, because the right
                    // side is assigned last.
                    if (pictureId == null || Array.IndexOf(pictureId, heros[1]) == -1)
                    {
                        rightModelLoader.SetColor(_darkColor);
                        _rightScale.PlayForward();
                    }
                    else
                    {
                        rightModelLoader.SetColor(Color.white);
                        _directionType = 2;
                        _rightScale.PlayReverse();
                    }
                }
            }

            // The dialogue bar's slide direction follows whichever portrait was highlighted last.
            CheckDirectionType(frameType, pictureId, isTweenStart);
        }



        private void CheckDirectionType(uint frameType, uint[] pictureId, bool isTweenStart)
        {
            frameType = 1;
            if (frameType == 2)
            {
                int _curUnitId = -1;
                if (pictureId == null)
                {
                    _curUnitId = 0;
                }
                if ((pictureId == null && _curUnitId != _lastUnitId) || (pictureId != null && _lastUnitId != pictureId[0]))
                {
                    _currentDialogueBar.Stop();
                    _currentDialogueBar.PlayTweenForward(new Vector3(0, 205, 0), new Vector3(0, 205, 0), isTweenStart);
                    _lastUnitId = pictureId == null ? _curUnitId : (int)pictureId[0]; ;
                }
            }
            else if (frameType == 1)
            {
                int _curUnitId = -1;
                if (pictureId == null)
                {
                    _curUnitId = 0;
                }
                // No pictureId counts as speaker 0, and the bar replays its slide only when the
                // first speaker changes. With speaker 12 followed by 12, nothing replays; a switch
                // to 15 replays it and stores 15.
                if ((pictureId == null && _curUnitId != _lastUnitId) || (pictureId != null && _lastUnitId != pictureId[0]))
                {
                    _currentDialogueBar.Stop();
                    // A left highlight slides the bar in from x = -100 and a right one from x =
                    // 100, both ending at (0, 205); otherwise the bar starts in place.
                    if (_directionType == 1)
                    {
                        _currentDialogueBar.PlayTweenForward(new Vector3(-100, 205, 0), new Vector3(0, 205, 0), isTweenStart);
                    }
                    else if (_directionType == 2)
                    {
                        _currentDialogueBar.PlayTweenForward(new Vector3(100, 205, 0), new Vector3(0, 205, 0), isTweenStart);
                    }
                    else
                    {
                        _currentDialogueBar.PlayTweenForward(new Vector3(0, 205, 0), new Vector3(0, 205, 0), isTweenStart);
                    }

                    
                    _lastUnitId = pictureId == null ? _curUnitId : (int)pictureId[0]; 
                }
            }
            else if (frameType == 3)
            {
                _currentDialogueBar.Stop();
                _currentDialogueBar.PlayTweenForward(new Vector3(0, 205, 0), new Vector3(0, 205, 0), isTweenStart);
                _lastUnitId = -1;
            }
        }


        /// <summary>
        /// 替换演示的HERO贴图
        /// </summary>
        /// <returns>替换过的主角资源贴图</returns>
        private uint GetHrtoTex(uint id)
        {
            // Without a map the id is returned unchanged. With a map holding 7 → 9, id 7 gives 9
            // and unmapped ids pass through.
            if (_heroTexReplace == null)
            {
                return id;
            }
            if (_heroTexReplace.ContainsKey(id))
            {
                return _heroTexReplace[id];
            }
            else
            {
                return id;
            }
        }

        /// <summary>
        /// 播放左边模型动作
        /// </summary>
        private void PlayLeftUnit()
        {
            // Resetting before playing restarts the fade and slide from their start values, even
            // if they were halfway through.
            _leftAlpha.ResetToBeginning();
            _leftPos.ResetToBeginning();
            _leftAlpha.PlayForward();
            _leftPos.PlayForward();
        }

        /// <summary>
        /// 播放右边模型动作
        /// </summary>
        private void PlayRightUnit()
        {
            // Same restart for the right side's fade and slide.
            _rightAlpha.ResetToBeginning();
            _rightPos.ResetToBeginning();
            _rightAlpha.PlayForward();
            _rightPos.PlayForward();
        }

        /// <summary>
        /// 播放结束动画
        /// </summary>
        private void PlayAllTweenReverse()
        {
            // Retracts the bar and dispatches OnComplete when its tween finishes. Without a bar,
            // the dispatch happens at once.
            if (_currentDialogueBar != null)
            {
                _currentDialogueBar.PlayTweenReverse(onPlayComplete);
            }
            else
            {
                UIManager.DispatchEvent("DialogPanel", "OnComplete");
            }
        }

        private void onPlayComplete()
        {
            // Completion callback for the bar's reverse tween.
            UIManager.DispatchEvent("DialogPanel", "OnComplete");
        }

        private void OnSkipBtnClick(GameObject go)
        {
            // If a suspend point lies ahead and has not been reached, skipping jumps to it instead
            // of ending the dialogue. For example, with _suspendIndex 5 and _currentIndex 2, entry
            // 4 is shown as a first entry (no transitions) and the suspend event is raised. At
            // index 4 only the event is raised.
            if (_currentIndex <= (_suspendIndex - 1) && _suspendIndex > 0 && !_isSuspend)
            {
                _isSuspend = true;
                if (_currentIndex < _suspendIndex - 1)
                {
                    if (_currentDialogueBar != null)
                    {
                        _lastUnitId = -1;
                        _currentDialogueBar.Stop();
                    }
                    _currentIndex = _suspendIndex - 1;
                    hotfixPanel.StopAllCoroutines();
                    CheckNextDialog(_currentIndex, true);
                    // The first-entry path may have turned on the black change overlay, so it is
                    // hidden again right away.
                    _blackChange.SetActive(false);
                }
                DialogManager.DispatchDialogSuspend(_suspendIndex);
            }

            // Without a pending suspend, DialogManager skips the whole dialogue. While suspended,
            // the button does nothing further.
            if (!_isSuspend)
            {
                if (_currentDialogueBar != null)
                {
                    _lastUnitId = -1;
                    _currentDialogueBar.Stop();
                }
                DialogManager.SkipDialog();
            }
        }

        private IEnumerator BlackForwardEnumerator()
        {
            // At half the fade duration the background is swapped and recorded. Portraits are
            // refreshed and the entry's effect applied before the bar shows the new text.
            yield return new WaitForSeconds(_blackAlpha.duration / 2);
            _bgAnimator = null;
            _bgLoader.Init("Dynamic/Bg", _def.bgId, true);
            _lastBgId = _def.bgId;
            RefreshHeadIcon(_def.unitId, _def.direction, _def.heros, _def.reversal, _def.frameType, _def.isTweenStart);
            if (_def.effectType > 0)
            {
                if (_def.effectType == 1)
                {

                    _whiteAlpha.ResetToBeginning();
                    _whiteAlpha.PlayForward();

                }
                else if (_def.effectType == 2)
                {

                    _shakePos.ResetToBeginning();
                    _whiteAlpha.PlayForward();

                }
                else if (DialogEffectType.IsBgAnimator(_def.effectType))//对话演示动画
                {
                    PlayBgAnimator();
                }
                else
                {
                    LoadEffect(_def.effectType);
                }
            }
            _currentDialogueBar.Refresh(_def);
        }

        private IEnumerator BlackReverseEnumerator()
        {
            // Waits the full fade before re-enabling clicks and hiding the overlay.
            yield return new WaitForSeconds(_blackAlpha.duration);
            _isCanClick = true;
            _blackObject.SetActive(false);
        }

        private IEnumerator WhiteEnumerator()
        {
            // Refreshes portraits and text 0.5 seconds into the white flash. _def is checked
            // because the panel may have been reset while waiting.
            yield return new WaitForSeconds(0.5f);
            if (_def != null)
            {
                RefreshHeadIcon(_def.unitId, _def.direction, _def.heros, _def.reversal, _def.frameType, _def.isTweenStart);
                _currentDialogueBar.Refresh(_def);
            }


        }

        private IEnumerator ShakeEnumerator()
        {
            // Lets the shake run for 0.2 seconds, then stops it and refreshes the entry.
            yield return new WaitForSeconds(0.2f);
            _shakePos.enabled = false;
            if (_def != null)
            {
                RefreshHeadIcon(_def.unitId, _def.direction, _def.heros, _def.reversal, _def.frameType, _def.isTweenStart);
                _currentDialogueBar.Refresh(_def);
            }

        }

        private IEnumerator BlackChangeEnd()
        {
            // After the reversed fade completes, ticks stop and the bar retracts, which ends with
            // OnComplete.
            yield return new WaitForSeconds(_blackChangeAlpha.duration);
            _blackChange.SetActive(false);
            Tick.RemoveFixedSecondsInvoke(OnTick);
            PlayAllTweenReverse();
        }

        private IEnumerator BlackChangeStart()
        {
            // Hides the opening overlay once its fade has had one full duration.
            yield return new WaitForSeconds(_blackChangeAlpha.duration);
            _blackChange.SetActive(false);
        }

        #region "演示动画"

        /// <summary>
        /// 播放单位
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="name"></param>
        private void PlayUnitActon(GameObject obj, string name)
        {
            //没有动画名 或没有对应的单位
            if (_def == null || _def.unitId == null || string.IsNullOrEmpty(_def.action))
            {
                return;
            }

            int id = name.ToInt32();

            bool isSign = false;
            for (int i = 0; i < _def.unitId.Length; i++)
            {
                if (id == _def.unitId[i])
                {
                    isSign = true;
                    break;
                }
            }
            if (!isSign) //对象不符合
            {
                return;
            }

            // The animation component is reused when present and added otherwise.
            UnitInteractionAnimation ani = obj.GetComponent<UnitInteractionAnimation>();
            if (ani == null)
            {
                ani = obj.AddComponent<UnitInteractionAnimation>();
            }

            // Assigning rather than adding replaces any earlier callback, so a finished action
            // always falls back to looping "idle".
            ani.OnFinish = (t) =>
            {
                if (ani != null)
                {
                    ani.PlayAnim("idle", true);
                }
            };

            ani.PlayAnim(_def.action);
        }

        #endregion

        /// <summary>
        /// 尝试切换背景音乐
        /// </summary>
        /// <param name="def"></param>
        private void TryPlayMusic(DialogItemDefinition def)
        {
            // Cancels any pending music load so an earlier request cannot start after a newer one,
            // and stops panel audio. A null entry restores the scene's music if it differs. An
            // entry with isChangeBgm loads a differing bgm id above 0, or clears the music when
            // the id is 0.
            AssetManager.audioMusicLoader.CancelLoad(MusicLoadSuccess);
            //切出历史遭遇被打断问题
            SoundManager.StopPanelAudio();
            if (def != null)
            {
                if (def.isChangeBgm) //是否切换
                {
                    if (SoundManager.currentMusicResId != def.bgm) //当前配置的音乐不一致
                    {
                        if (def.bgm > 0)
                        {
                            AssetManager.audioMusicLoader.Load("Sound/BGM", def.bgm, MusicLoadSuccess);
                        }
                        else if (def.bgm == 0)
                        {
                            SoundManager.MusicClear();
                        }

                    }
                }
            }
            else
            {
                if (SceneManager.currentInfo.bgmId != SoundManager.currentMusicResId)
                {
                    SoundManager.MusicPlay(SceneManager.currentInfo.bgmId);
                }
            }
        }

        /// <summary>
        /// 音乐加载成功
        /// </summary>
        private void MusicLoadSuccess(AudioClip clip)
        {
            // A failed load gives no clip, and the current music keeps playing.
            if (clip != null)
            {
                SoundManager.MusicPlay(clip);
            }
        }

        /// <summary>
        /// 加载特效 
        /// </summary>
        private void LoadEffect(uint effectId)
        {
            UIDynamicLoader loader;
            // Each effect id gets one child under _effect, with its own UIPanel, named by its id
            // and raised 360 units on y. An existing one is turned off and on again so the effect
            // replays.
            if (_effectDic.ContainsKey(effectId) == false || _effectDic[effectId] == null)
            {
                GameObject effectObject = NGUITools.AddChild(_effect);
                effectObject.name = effectId.ToString();
                effectObject.transform.localPosition += new Vector3(0, 360, 0); ;
                effectObject.AddComponent<UIPanel>();
                _effectDic[effectId] = effectObject;
                loader = effectObject.AddComponent<UIDynamicLoader>();
            }
            else
            {
                _effectDic[effectId].SetActive(false);//重新激活以重播特效
                _effectDic[effectId].SetActive(true);
                loader = _effectDic[effectId].GetComponent<UIDynamicLoader>();
            }

            // The loader is started only once, on the first use of the object.
            if (loader.target == null)
            {
                loader.Init("Effect", effectId, true);
            }
            RefreshHeadIcon(_def.unitId, _def.direction, _def.heros, _def.reversal, _def.frameType, _def.isTweenStart);
            _currentDialogueBar.Refresh(_def);
        }


        /// <summary>
        /// 播放背景动画
        /// </summary>
        private void PlayBgAnimator()
        {
            // An effectType of 4 fires "Run", and 3 fires "Run" then "RunToTurn". If the
            // background is still loading, no animator exists yet, so the triggers are skipped
            // until BgLoadSuccess calls this again and refreshes the entry a second time.
            if (_bgAnimator != null)
            {
                if (_def.effectType == 4)
                {
                    _bgAnimator.SetTrigger("Run");
                }
                else if (_def.effectType == 3)
                {
                    _bgAnimator.SetTrigger("Run");
                    _bgAnimator.SetTrigger("RunToTurn");
                }
            }
            RefreshHeadIcon(_def.unitId, _def.direction, _def.heros, _def.reversal, _def.frameType, _def.isTweenStart);
            _currentDialogueBar.Refresh(_def);
        }


        /// <summary>
        /// 成功加载背景
        /// </summary>
        private void BgLoadSuccess(GameObject obj, string str)
        {
            // Stores the loaded background's Animator. If the current entry is a background
            // animation, its triggers are fired now that the animator exists.
            _bgAnimator = obj.GetComponent<Animator>();
            //当前是播放背景动画
            if (DialogEffectType.IsBgAnimator(_def.effectType))
            {
                PlayBgAnimator();
            }
        }

        private void OnClickLog(GameObject btn)
        {
            // Opens the log with every entry read so far, in first-read order.
            LogPanel.gameObject.SetActive(true);
            LogPanel.Init(_readList, false);
            Debug.Log("点击log");
            Debug.Log(_readList.Count);
        }
    }
}
