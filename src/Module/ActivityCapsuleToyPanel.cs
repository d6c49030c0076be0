/*
 * Runs a capsule-toy draw panel. Awake caches the buttons, labels and the nested AnimGroup, and
 * Init reads the cost item and reward lists from the activity's scratch-card children. OnEnable
 * adds each event and Tick subscription, and OnDisable removes it. A one- or ten-draw click checks
 * stock and sends a join request. The answer arrives in OnJoinActivityCallback, which either shows
 * the item list at once when the skip toggle is on, or plays the ball animation for the highest
 * race type drawn. The per-frame Update advances AnimGroup, and its OnComplete shows the item list
 * when the animation ends.
 */
using UnityEngine;
using Dalnoro.App.UI;
using System.Collections.Generic;
using Dalnoro.UI;
using System;
using Dalnoro.Mount;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Qingame.Utils;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Sound;
using Dalnoro.Hotfix;
using System.Collections;
using Dalnoro.Enums;
using Dalnoro.App;
using Dalnoro.App.Activity;

namespace Dalnoro.Module
{
    public class ActivityCapsuleToyPanel : IGameHotFixActivityPanelInterface
    {
        #region Anim
        private const string Anim_Idle = "Idle";
        private const string Anim_WaveHands = "WaveHands";
        private const string Anim_Move = "Move";
        private const string Anim_RollBall = "RollBall";
        private const string Anim_OpenBall = "OpenBall";
        #endregion

        #region 父级控制区域
        private GameObject oneBtn, tenBtn,rewardPreBtn;
        private GameObject helpBtn;
        private ItemIconLoad scoreBtn;
        private UILabel scoreLabel;
        private UILabel _timeLabel;
        private UILabel costLabel1;
        private IconLoad costIcon1;
        private UILabel costLabel10;
        private IconLoad costIcon10;
        /// <summary>
        /// Icon slots under ShowRewardList, filled in hierarchy order by RefreshShowList; slots
        /// beyond the rewards given to it are cleared.
        /// </summary>
        private ListCache<CommonIcon> showList = new ListCache<CommonIcon>();
        /// <summary>
        /// Holds each shown child's first reward and the title for the ItemListPanel opened by the
        /// all-reward button; rebuilt by ShowAward.
        /// </summary>
        private ItemListInfo info = new ItemListInfo();
        /// <summary>
        /// Item whose count the score button shows; a subclass must set it before calling
        /// base.Init, because Init passes it to scoreBtn and RefreshUI reads it.
        /// </summary>
        protected uint fixedId = 513;
        private ToggleButton skipAnimToggle;
        protected AnimGroup animGroup;
        /// <summary>
        /// Cost item id and per-draw amount, both taken from the first child definition in Init; a
        /// ten-draw needs ten times _costNum.
        /// </summary>
        private uint _costId;
        private uint _costNum;
        private string timeDes;
        /// <summary>
        /// Copy of the definition's children cast to ActivityScratchCardDefinition; it stays null
        /// when the activity is not a scratch-card group or has no child list.
        /// </summary>
        private List<ActivityScratchCardDefinition> childList;
        #endregion

        public override void ActivityListInfoToReset(){
            
        }

        public override void Awake()
        {
            oneBtn = transform.Find("OneButton").gameObject;
            // The cost icons and the score button get their loader components added here at
            // runtime rather than found on the prefab.
            costIcon1 = transform.Find("OneButton/costIcon").AddComponent<IconLoad>();
            costLabel1 = oneBtn.transform.Find("costLabel").GetComponent<UILabel>();

            tenBtn = transform.Find("TenButton").gameObject;
            costLabel10 = tenBtn.transform.Find("costLabel").GetComponent<UILabel>();
            costIcon10 = tenBtn.transform.Find("costIcon").AddComponent<IconLoad>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            skipAnimToggle = transform.Find("Toggle").GetComponent<ToggleButton>();
            rewardPreBtn = transform.Find("AllRewardButton").gameObject;
            scoreBtn = transform.Find("ScoreButton").AddComponent<ItemIconLoad>();
            scoreLabel = scoreBtn.transform.Find("NumLabel").GetComponent<UILabel>();

            helpBtn = transform.Find("HelpButton").gameObject;

            // AnimGroup is created here, before Init and OnEnable, because both use it and the
            // subclass sets its playSound2 flag right after base.Init.
            animGroup = new AnimGroup();
            animGroup.Awake(transform.Find("AnimPanel"));

            var t=transform.Find("ShowRewardList");
            var c=t.childCount;
            // Each child of ShowRewardList becomes one CommonIcon, so the number of reward slots
            // on the panel equals that child count.
            for (int i = 0; i < c; i++)
            {
                showList.Add(AssetManager.AddUIComponent<CommonIcon>(t.GetChild(i)));
            }
        }

        public override void Init(ActivityInfo info)
        {
            // The all-reward preview button is hidden on each Init, and nothing in this panel
            // shows it again.
            rewardPreBtn.gameObject.SetActive(false);
            if (info.definition.type==HotfixActivityType.scratchCardGroup)
            {
                // Cost data comes from the first child only, so every child is treated as sharing
                // that cost; e.g. costNum 5 makes the labels read "5" and "50".
                ActivityScratchCardDefinition firstdef=info.definition.childList[0] as ActivityScratchCardDefinition;
                _costNum = firstdef.costNum;
                _costId = firstdef.costId;
                ItemDefinition itemdef=ItemDefined.GetInstance().GetItemDefinition(_costId);
                
                costIcon1.Init("Icon/Prop", itemdef.iconId);
                costIcon10.Init("Icon/Prop", itemdef.iconId);
                costLabel1.text=_costNum.ToString();
                costLabel10.text=(_costNum*10).ToString();

                if(info.definition.childList!=null)
                {
                    childList = new List<ActivityScratchCardDefinition>();
                    for (int i = 0; i < info.definition.childList.Count; i++)
                    {
                        childList.Add(info.definition.childList[i] as ActivityScratchCardDefinition);
                    }
                }

                ShowAward();
            }
            // The skip-animation choice is read back from HotfixPlayerPrefsUtil, so it carries
            // over when the panel is reopened.
            skipAnimToggle.selected = HotfixPlayerPrefsUtil.GetCapsuleToySkipAnim();

            scoreBtn.Init(fixedId);
            RefreshUI();
        }
        /// <summary>
        /// Shows the held count of fixedId as "X n"; it is called from Init and at the start of
        /// every join callback.
        /// </summary>
        public void RefreshUI(){
            scoreLabel.text="X "+ItemManager.GetItemCount(fixedId);       
        }       
        


        public override void Start()
        {
        }


        public override void OnDestory()
        {

        }
        public override void OnEnable()
        {
            // Each += here has a matching -= in OnDisable, so repeated enable and disable cycles
            // do not stack handlers.
            UIEventListener.Get(oneBtn).onClick += OnClickOne;
            UIEventListener.Get(tenBtn).onClick += OnClickTen;
            UIEventListener.Get(scoreBtn).onClick += OnClickScoreBtn;
            UIEventListener.Get(rewardPreBtn).onClick += OnClickPreBtn;
            UIEventListener.Get(skipAnimToggle).onClick += OnClickToggle;
            UIEventListener.Get(helpBtn).onClick += OnClickDetail;

            // RefreshTime runs once a second and Update once a frame while the panel is enabled;
            // the frame tick is what drives AnimGroup.
            Tick.AddSecondsInvoke(RefreshTime);
            HotfixActivityManager.activityScratchCardHandler.OnJoinActivity += OnJoinActivityCallback;
            animGroup.OnEnable();
            // OnComplete is a plain Action field, so += adds to the delegate that AnimGroup
            // invokes when the OpenBall state nears its end.
            animGroup.OnComplete += OnAnimComplete;
            Tick.AddFrameInvoke(Update);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);
            UIEventListener.Get(oneBtn).onClick -= OnClickOne;
            UIEventListener.Get(tenBtn).onClick -= OnClickTen;
            UIEventListener.Get(scoreBtn).onClick -= OnClickScoreBtn;
            UIEventListener.Get(rewardPreBtn).onClick -= OnClickPreBtn;
            UIEventListener.Get(skipAnimToggle).onClick -= OnClickToggle;
            UIEventListener.Get(helpBtn).onClick -= OnClickDetail;
            HotfixActivityManager.activityScratchCardHandler.OnJoinActivity -= OnJoinActivityCallback;
            animGroup.OnDisable();
            animGroup.OnComplete -= OnAnimComplete;
            Tick.RemoveFrameInvoke(Update);
            showList.OnDisable();
        }

        private void OnClickDetail(GameObject btn)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("ActivityCapsuleToyHelp"));
        }

        private void OnClickOne(GameObject btn)
        {
            // A new draw is refused while an animation runs, so results cannot overlap.
            if (animGroup.isPlaying)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("动画正在播放中")));
                return;
            }
            // A single draw needs at least _costNum of the cost item; e.g. cost 5 with 4 held
            // shows the shortage tip and sends nothing.
            if(ItemManager.GetItemCount(_costId)<_costNum){
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}不足"), ItemDefined.GetInstance().GetItemName(_costId)));
                return;
            }
            // OpenGet is called before the request; the item list is later shown through
            // PropertyManager.ShowItemList, either from the callback or when the animation ends.
            PropertyManager.OpenGet();
            ActivityManager.ReqJoinActivity(base.activityInfo.id,1,mutipleNum:1);
        }

        private void OnClickTen(GameObject btn)
        {
            if (animGroup.isPlaying)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("动画正在播放中")));
                return;
            }
            // A ten-draw needs ten times the single cost; e.g. cost 5 requires 50 held.
            if(ItemManager.GetItemCount(_costId)<_costNum*10){
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}不足"), ItemDefined.GetInstance().GetItemName(_costId)));
                return;
            }
            PropertyManager.OpenGet();
            ActivityManager.ReqJoinActivity(base.activityInfo.id,1,mutipleNum:10);
        }

        private void OnClickPreBtn(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ItemListPanel, info);
        }

        private void OnClickScoreBtn(GameObject go)
        {
        }

        private void OnClickToggle(GameObject go)
        {
            // The toggle is flipped here on click and then saved, so the stored value matches what
            // the toggle shows.
            skipAnimToggle.selected = !skipAnimToggle.selected;
            HotfixPlayerPrefsUtil.SetCapsuleToySkipAnim(skipAnimToggle.selected);
        }

        /// <summary>
        /// Fires for every activity's join result. The score label is refreshed first in each case;
        /// only this panel's activity goes on to the result display.
        /// </summary>
        private void OnJoinActivityCallback(uint activityId,int num,List<uint>subidList)
        {
            RefreshUI();
            if(activityId==base.activityInfo.id){
                    if (skipAnimToggle.selected)
                {
                    // With skip on, the result list appears at once and no animation or draw sound
                    // plays.
                    PropertyManager.ShowItemList("",1);
                    return;
                }
                // Finds the largest raceType[0] among children whose subId is in subidList; e.g.
                // drawn children with race types 1 and 3 give 3. Children without race types are
                // ignored, and the value stays 0 if none match.
                uint maxraceType=0;
                for (int i = 0; i < base.activityInfo.definition.childList.Count; i++)
                {
                    for (int j = 0; j < subidList.Count; j++)
                    {
                        if(base.activityInfo.definition.childList[i].subId==subidList[j])
                        {
                            ActivityScratchCardDefinition tmpscdef=base.activityInfo.definition.childList[i] as ActivityScratchCardDefinition;
                            if (tmpscdef.raceType != null && tmpscdef.raceType.Length > 0)
                            {
                                if (tmpscdef.raceType[0] > maxraceType)                            {
                                    maxraceType = tmpscdef.raceType[0];
                                }
                            }
                        }
                    }
                }
                // The race type becomes the name key passed to SetIndex, which picks which ball
                // variant objects are visible.
                animGroup.PlayAnim(maxraceType);
                }
        }

        /// <summary>
        /// Rebuilds the time text for this activity; driven every second by the Tick registered in
        /// OnEnable.
        /// </summary>
        private void RefreshTime()
        {
            ActivityManager.GetActivityTimeDes(out timeDes,base.activityInfo);
            _timeLabel.text = _timeLabel.text = timeDes;
        }

        public override void CompleteBg(GameObject go)
        {
            
        }

        public override void CompleteTitle(GameObject go)
        {
            
        }
        #region 动画
        /// <summary>
        /// Wraps the draw animation: an Animator under Anim, a static Show object for the resting
        /// view, and groups of ball variants keyed by child name that SetIndex switches between.
        /// </summary>
        public class AnimGroup
        {
            private GameObject Anim;
            private GameObject Show;
            Animator animator;
            /// <summary>
            /// Set from PlayAnim until the OpenBall state reaches 95% or the panel is disabled; the
            /// draw clicks refuse while it is true.
            /// </summary>
            public bool isPlaying;
            /// <summary>
            /// When set, the RollBall state also plays a KeyRotation sound once per draw.
            /// </summary>
            public bool playSound2;
            /// <summary>
            /// 当前序列表
            /// </summary>
            Dictionary<string, List<GameObject>> dic = new Dictionary<string, List<GameObject>>();

            UIPanel panel ;

            /// <summary>
            /// Invoked once per finished animation, from Update, after Idle has restored the
            /// resting view.
            /// </summary>
            public Action OnComplete;

            /// <summary>
            /// Indexes the children of OpenBallsUp, OpenBallsDown and OpenBall by name, so one key
            /// can map to objects from all three containers.
            /// </summary>
            public void Awake(Transform target)
            {
                panel=target.GetComponent<UIPanel>();

                Anim = target.Find("Anim").gameObject;
                Show = target.Find("Show").gameObject;
                animator = Anim.transform.GetComponent<Animator>();
                Add(Anim.transform.Find("OpenBall/OpenBallsUp").transform);
                Add(Anim.transform.Find("OpenBall/OpenBallsDown").transform);
                Add(Anim.transform.Find("OpenBall/OpenBall").transform);

                panel.gameObject.SetActive(true);
            }

            /// <summary>
            /// Starts a draw: only the variants named after index stay visible, the one-shot sound
            /// flags are cleared, Anim replaces Show, the start sound plays, and the operation flag
            /// that Idle later resets is set.
            /// </summary>
            public void PlayAnim(uint index)
            {
                SetIndex(index.ToString());
                isPlaying = true;

                hasPlayRotationKey = false;
                hasPlayRollBall = false;
                hasPlayPopBall = false;
                hasPlayOpenBall = false;
                Show.SetActive(false);
                Anim.SetActive(true);
                PlaySound("GameStart");
                ActivityManager.SetOperation(true, 6);
            }

            /// <summary>
            /// One-shot flags that keep each sound to a single play per draw, even though Update
            /// sees the same state on many frames; PlayAnim resets them.
            /// </summary>
            bool hasPlayRotationKey = false;
            bool hasPlayRollBall = false;
                        bool hasPlayPopBall = false;
            bool hasPlayOpenBall = false;
            /// <summary>
            /// Polls animator layer 0 each frame and returns early unless a draw is active, so
            /// sounds and completion fire only during a draw.
            /// </summary>
            public void Update()
            {
                if ((animator == null) || (animator.isActiveAndEnabled == false) || !isPlaying)
                {
                    return;
                }
                AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);

                if (stateInfo.IsName(Anim_RollBall))
                {
                    // The roll sounds fire within the first 10% of RollBall; the flags stop
                    // repeats on later frames inside that window.
                    if (stateInfo.normalizedTime <= 0.1f)
                    {
                        if(!hasPlayRollBall)
                        {
                            hasPlayRollBall = !hasPlayRollBall;
                            PlaySound(Anim_RollBall);
                        }
                        if (playSound2)
                        {
                            if(!hasPlayRotationKey)
                            {
                                hasPlayRotationKey = !hasPlayRotationKey;
                                PlaySound("KeyRotation");
                            }
                        }
                    }
                }
                else if (stateInfo.IsName(Anim_OpenBall))
                {
                    // This check comes first, so reaching the end wins. At 95% or more, isPlaying
                    // drops to false and later frames return early, so OnComplete fires only once.
                    if (stateInfo.normalizedTime >= 0.95f)
                    {
                        isPlaying = false;
                        Idle();
                        OnComplete?.Invoke();
                    }
                    else if (stateInfo.normalizedTime >= 0.42857143f)
                    {
                        if(!hasPlayOpenBall)
                        {
                            hasPlayOpenBall = !hasPlayOpenBall;
                            PlaySound(Anim_OpenBall);
                        }

                    }
                    else if (stateInfo.normalizedTime <= 0.1f)
                    {
                        if(!hasPlayPopBall)
                        {
                            hasPlayPopBall = !hasPlayPopBall;
                            PlaySound("PopBall");
                        }
                    }
                }
            }

            public void OnEnable()
            {
                Idle();
            }

            /// <summary>
            /// Stops panel audio. If a draw was still animating, the item list is shown one frame
            /// later through a coroutine; otherwise PropertyManager is cleared.
            /// </summary>
            public void OnDisable()
            {
                SoundManager.StopPanelAudio();
                if (isPlaying)
                {
                    isPlaying = false;
                    Tick.StartCoroutineInvoke(DelayShow());
                }else{
                    PropertyManager.Clear();
                }
            }

            IEnumerator DelayShow()
            {
                // Yielding 0 waits one frame before the list is shown.
                yield return 0;
                PropertyManager.ShowItemList("",1);
            }

            /// <summary>
            /// Activates each grouped object whose key equals index and deactivates the rest; an
            /// index that names no child, such as "0" when no child has that name, hides them all.
            /// </summary>
            public void SetIndex(string index)
            {
                foreach (var item in dic)
                {
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        item.Value[i].SetActive(item.Key == index);
                    }
                }
            }

            /// <summary>
            /// 把子节点按名称自动添加到字典中
            /// </summary>
            /// <param name="tr"></param>
            private void Add(Transform tr)
            {
                int length = tr.childCount;
                for (int i = 0; i < length; i++)
                {
                    Transform child=tr.GetChild(i);
                    // Children that share a name in different containers go into one list, and
                    // repeated calls append rather than replace.
                    if(!dic.TryGetValue(child.name,out List<GameObject> gs)){
                        gs = new List<GameObject>();
                        dic.Add(child.name, gs);
                    }
                    gs.Add(child.gameObject);
                }
            }

            private void PlaySound(string str)
            {
                SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip(str), false, 0.3f);
            }

            /// <summary>
            /// Restores the resting view and resets the operation flag; OnEnable also calls it, so
            /// a reopened panel starts idle.
            /// </summary>
            public void Idle()
            {
                ActivityManager.SetOperation(false, 3);
                Show.SetActive(true);
                Anim.SetActive(false);
            }
        }
        #endregion

        /// <summary>
        /// Shows the draw result list once the animation completes; the skip path does the same
        /// without waiting.
        /// </summary>
        private void OnAnimComplete()
        {
            PropertyManager.ShowItemList("", 1);
        }

        /// <summary>
        /// Fills icon slots by index from infos; e.g. 6 slots and 4 rewards fill slots 0 to 3 and
        /// clear slots 4 and 5.
        /// </summary>
        private void RefreshShowList(List<AwardInfoDefinition> infos)
        {
            for (int i = 0; i < showList.Count; i++)
            {
                var icon=showList[i];
                if (i < infos.Count)
                {
                    var info=infos[i];
                    UIUtil.UpdateIcon(icon,info.id,info.type,info.count,true,true,0,icon.gameObject);
                }else
                {
                    icon.Clear();
                }
            }   
        }       

        /// <summary>
        /// Walks the children kept by GetFirstRange in reverse. Each child's first reward goes to
        /// the preview info, and only children flagged isShow also go to the on-panel icons;
        /// children without rewards are skipped.
        /// </summary>
        private void ShowAward(){
            List<ActivityScratchCardDefinition> needshow=GetFirstRange();
            info.list = new List<AwardInfoDefinition>();
            info.title = LangDefined.GetText("全部奖励");
            // This local list hides the showList icon field of the same name and is passed to
            // RefreshShowList as infos.
            List<AwardInfoDefinition> showList = new List<AwardInfoDefinition>();
            for (int i = needshow.Count-1; i>= 0; i--)
            {
                if (needshow[i].rewards != null && needshow[i].rewards.list != null && needshow[i].rewards.list.Count > 0)
                {
                    info.list.Add(needshow[i].rewards.list[0]);
                    if (needshow[i].isShow)
                    {
                        showList.Add(needshow[i].rewards.list[0]);
                    }
                }               
            }
            RefreshShowList(showList);
        }
        /// <summary>
        /// 一类的childList
        /// </summary>
        /// <returns></returns>
        private List<ActivityScratchCardDefinition> GetFirstRange(){
            // Returns null rather than an empty list when childList is null or empty; otherwise it
            // returns only the children with isShowOut set, in their original order.
            List<ActivityScratchCardDefinition> list = null;
            if(childList!=null&&childList.Count>0){
                list=new List<ActivityScratchCardDefinition>();
                for (int i = 0; i < childList.Count; i++)
                {
                    if(childList[i].isShowOut){
                        list.Add(childList[i]);
                    }
                }
            }
            return list;
        }
        private bool CompareEqual(uint[] f, uint[] s)
        {
            if(f!=null&&s!=null&&f.Length==s.Length){
                for (int i = 0; i < f.Length; i++)
                {
                    if(f[i]!=s[i]){
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Frame tick registered in OnEnable; it forwards to AnimGroup so the animator state checks
        /// run every frame.
        /// </summary>
        private void Update() {
            if(animGroup!=null){
                animGroup.Update();
            }
        }
    }
}
