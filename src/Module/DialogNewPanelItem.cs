/*
 * Runs one entry of the dialogue panel. Awake caches child widgets and tweens. Refresh takes a
 * DialogItemDefinition, writes the speaker name and text, starts either the typewriter or the
 * opening-title fades, and asks for the line's voice clip. When the text has finished showing,
 * onTypeFinish sets isShowOver and then either runs an auto countdown drawn on the auto mark or
 * waits the definition's delay before setting isFinish; callers read these two flags to move on.
 * Tick timers and frame callbacks are removed before new ones are added, and again in OnDisable.
 */
using Dalnoro.App.Util;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.App.Loader;
using Dalnoro.App.Sound;
using Dalnoro.App.User;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class DialogNewPanelItem : IGameHotFixItemInterface
    {
        private GameObject _titleLeftGo;
        private UILabel _nameLabelLeft;
        private GameObject _titleRightGo;
        private UILabel _nameLabelRight;
        private UILabel _dialogLabel;
        private TypewriterEffect _typeEffect;
        private bool _isFinish = false;
        private bool _isShowOver = false;
        private TweenPosition _tweenPos;
        private TweenAlpha _tweenAlpha;
        private TweenScale _tweenScale;
        private UIPanel _tweenPanel;
        private GameObject _bg1;
        private GameObject _bg2;
        private GameObject _bg3;
        private GameObject _openingGroup;
        private UILabel _openingTitle;
        private TweenAlpha _openingTitleTween;
        private UILabel _openingSubTitle;
        private TweenAlpha _openingSubTitleTween;
        /// <summary>
        /// Tick handle for the timeout that ends the opening-title fade, passed by ref to
        /// HotfixUIUtil.RemoveTickTimeOutTime so the helper can clear it.
        /// </summary>
        private int openTweenFinished_OnTypeFinish = -1;
        /// <summary>
        /// Tick handle for the typing timeout; FinishType treats any value other than -1 as typing
        /// still pending.
        /// </summary>
        private int typeEffectOnFinished_OnTypeFinish = -1;
        private System.Action _reverseOnComplete;
        private bool _isMyName;
        /// <summary>
        /// True only when the speaker is the player and the nickname parses as an unsigned integer;
        /// Play then leaves the left name blank.
        /// </summary>
        private bool _isNumName;
        private AudioEvent _audioEvent;
        /// <summary>
        /// Read in onTypeFinish to choose between the auto countdown and the manual delay.
        /// </summary>
        private bool _isAuto;
        private UITexture _autoMark;
        /// <summary>
        /// Seconds counted by FramInvoke, compared against ProjectDefined dialogAutoTime.
        /// </summary>
        private float _curAutoTime;
        private GameObject _manualMark;
        /// <summary>
        /// Starts at 0; Refresh reapplies the layout only when a definition's frameType differs
        /// from it, and takes the opening-text path when it is 3.
        /// </summary>
        private uint _lastFrameType = 0;
        /// <summary>
        /// Seconds from def.textDelayTime to wait after typing before isFinish in manual mode.
        /// </summary>
        private float _delayTime;

        /// <summary>
        /// Looks children up by fixed paths, so a renamed child makes Find return null and the next
        /// call throws. The three panel tweens are disabled so nothing animates until
        /// PlayTweenForward, and the panel alpha starts at the fade's end value so it is visible
        /// without a tween.
        /// </summary>
        public override void Awake()
        {
            _dialogLabel = transform.Find("DialogLabel").GetComponent<UILabel>();
            _typeEffect = transform.Find("DialogLabel").GetComponent<TypewriterEffect>();

            _bg1 = transform.Find("Bg/Bg1").gameObject;
            _bg2 = transform.Find("Bg/Bg2").gameObject;
            _bg3 = transform.Find("Bg/Bg3").gameObject;
            _openingGroup = transform.Find("OpeningGroup").gameObject;

            _openingTitle = _openingGroup.transform.Find("TitleLabel").GetComponent<UILabel>();
            _openingTitleTween = _openingTitle.transform.GetComponent<TweenAlpha>();
            _openingSubTitle = _openingGroup.transform.Find("SubtitleLabel").GetComponent<UILabel>();
            _openingSubTitleTween = _openingSubTitle.transform.GetComponent<TweenAlpha>();
            
            _titleLeftGo = _bg1.transform.Find("TiltleLeft").gameObject;
            _nameLabelLeft = _bg1.transform.Find("TiltleLeft/NameLabel").GetComponent<UILabel>();

            _titleRightGo = _bg1.transform.Find("TiltleRight").gameObject;
            _nameLabelRight = _bg1.transform.Find("TiltleRight/NameLabel").GetComponent<UILabel>();

            _tweenPos = transform.GetComponent<TweenPosition>();
            _tweenAlpha = transform.GetComponent<TweenAlpha>();
            _tweenScale = transform.GetComponent<TweenScale>();

            _tweenPos.enabled = false;
            _tweenAlpha.enabled = false;
            _tweenScale.enabled = false;

            _tweenPanel = this.transform.GetComponent<UIPanel>();
            _tweenPanel.alpha = _tweenAlpha.to;

            // The custom text colour needs at least three entries, used as RGB; the three-argument
            // Color constructor sets alpha to 1.
            if (ProjectDefined.GetInstance().dialogColor != null && ProjectDefined.GetInstance().dialogColor.Length >= 3)
            {
                _dialogLabel.color = new Color(ProjectDefined.GetInstance().dialogColor[0], ProjectDefined.GetInstance().dialogColor[1], ProjectDefined.GetInstance().dialogColor[2]);
            }

            _autoMark = transform.Find("Bg/TimeImg").GetComponent<UITexture>();
            _manualMark = transform.Find("Bg/Effect").gameObject;
            // Shows the auto or the manual mark to match the starting mode.
            _autoMark.gameObject.SetActive(_isAuto);
            _manualMark.SetActive(!_isAuto);

            RefreshActiveState(_lastFrameType);

            // This audio event later raises OnPlayEndEvent when the voice clip ends.
            _audioEvent = SoundManager.AddIntroduceAudioEvent(gameObject);
        }
        

        public override void OnDestory()
        {
        }
        
        /// <summary>
        /// Cancels every pending timer, frame callback, voice load and end handler, and stops the
        /// voice, so nothing this item scheduled fires after it is disabled.
        /// </summary>
        public override void OnDisable()
        {
            HotfixUIUtil.RemoveTickTimeOutTime(ref openTweenFinished_OnTypeFinish);
            HotfixUIUtil.RemoveTickTimeOutTime(ref typeEffectOnFinished_OnTypeFinish);
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            Tick.RemoveFrameInvoke(FramInvoke);

            AssetManager.audioMusicLoader.CancelLoad(VoiceLoadSuccess);
            _audioEvent.OnPlayEndEvent -= OnPlayEndEvent;
            SoundManager.StopIntroduceAudio();
        }
        

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Becomes true after the text has shown and the manual delay or the auto countdown has run
        /// out; the public setter lets callers reset it.
        /// </summary>
        public bool isFinish
        {
            get { return _isFinish; }
            set { _isFinish = value; }
        }

        /// <summary>
        /// Becomes true as soon as the typing or the opening fade is done, which is earlier than
        /// isFinish.
        /// </summary>
        public bool isShowOver
        {
            get { return _isShowOver; }
            set { _isShowOver = value; }
        }


        /// <summary>
        /// With isTweenStart it sets the position endpoints and plays the fade, scale and position
        /// tweens forward. Otherwise it jumps straight to each tween's end value without enabling
        /// them.
        /// </summary>
        public void PlayTweenForward(Vector3 from, Vector3 to, bool isTweenStart)
        {
            if (isTweenStart)
            {
                _tweenPos.from = from;
                _tweenPos.to = to;

                _tweenAlpha.PlayForward();
                _tweenScale.PlayForward();
                _tweenPos.PlayForward();
            }
            else
            {
                _tweenPanel.alpha = _tweenAlpha.to;
                _tweenScale.transform.localScale = _tweenScale.to;
                _tweenPos.transform.localPosition = _tweenPos.to;
            }
        }

        /// <summary>
        /// The callback runs at once through OnReverseComplete, which also clears it, so one
        /// callback fires at most once.
        /// </summary>
        public void PlayTweenReverse(System.Action onComplete = null)
        {
            _reverseOnComplete = onComplete;
            OnReverseComplete();
        }

        /// <summary>
        /// The previous line's voice end handler is unhooked first. A name of "0" stands for the
        /// player and is replaced by the nickname; for example, a nickname of "12345" sets both
        /// _isMyName and _isNumName, so Play shows no name.
        /// </summary>
        public void Refresh(DialogItemDefinition def)
        {
            _audioEvent.OnPlayEndEvent -= OnPlayEndEvent;
            var name = def.name;
            _isNumName = false;
            _isMyName = false;
            _delayTime = def.textDelayTime;
            if (name == "0")
            {
                name = UserManager.nickname;
                _isMyName = true;
                _isNumName = RegexUtil.IsUInt(name);
            }

            if (def.frameType != _lastFrameType)
            {
                RefreshActiveState(def.frameType);
                _lastFrameType = def.frameType;
            }

            if (_lastFrameType != 3)
            {
                Play(name, def.content, def.direction);
            }
            else
            {
                PlayOpeningText(name, def.content, def.titlePoint, def.subTitlePoint);
            }
            // A still-loading voice from the previous line is cancelled so its late callback
            // cannot play. Only a positive voice id starts a load from Sound/Dialog.
            AssetManager.audioMusicLoader.CancelLoad(VoiceLoadSuccess);
            if (def != null && def.voice > 0u)
            {
                AssetManager.audioMusicLoader.Load("Sound/Dialog", def.voice, VoiceLoadSuccess);
            }
        }

        private void OnPlayEndEvent(AudioEvent obj)
        {
            SoundManager.StopIntroduceAudio();
        }

        private void RefreshActiveState(uint frameType)
        {
            frameType = 1;
            if (frameType == 0)
            {
                _bg1.SetActive(false);
                _bg2.SetActive(false);
                _bg3.SetActive(false);
                _dialogLabel.gameObject.SetActive(false);
                _openingGroup.SetActive(false);
            }
            else if (frameType == 1)
            {
                _bg1.SetActive(true);
                _bg2.SetActive(false);
                _bg3.SetActive(false);
                _dialogLabel.gameObject.SetActive(true);
                _openingGroup.SetActive(false);
            }
            else if (frameType == 2)
            {
                _bg1.SetActive(false);
                _bg2.SetActive(true);
                _bg3.SetActive(false);
                _dialogLabel.gameObject.SetActive(true);
                _openingGroup.SetActive(false);
            }
            else if (frameType == 3)
            {
                _bg1.SetActive(false);
                _bg2.SetActive(false);
                _bg3.SetActive(true);
                _dialogLabel.gameObject.SetActive(false);
                _openingGroup.SetActive(true);
            }
        }

        /// <summary>
        /// The content goes through string.Format, so {0} becomes the player's nickname, and any
        /// other braces must form valid format items or a FormatException is thrown. Direction 0 or
        /// 2 shows the left title and 1 shows the right; any other value leaves both titles as they
        /// were.
        /// </summary>
        private void Play(string name, string dialogueStr, byte direction)
        {
            dialogueStr = string.Format(dialogueStr, UserManager.nickname);
            if (direction == 0 || direction == 2)
            {
                _titleLeftGo.SetActive(true);
                _nameLabelLeft.gameObject.SetActive(true);
                _titleRightGo.SetActive(false);
                _nameLabelRight.gameObject.SetActive(false);
                // Only the left side blanks a numeric nickname of the player; the right side
                // always shows the name.
                _nameLabelLeft.text = _isMyName ? (_isNumName ? string.Empty : name) : name;
            }
            else if (direction == 1)
            {
                _titleRightGo.SetActive(true);
                _nameLabelRight.gameObject.SetActive(true);
                _titleLeftGo.SetActive(false);
                _nameLabelLeft.gameObject.SetActive(false);
                _nameLabelRight.text = name;
            }

            // Clears the previous line's countdown, auto mark and typing timer. It also finishes
            // the previous typewriter run before the label text is replaced.
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            Tick.RemoveFrameInvoke(FramInvoke);
            _autoMark.gameObject.SetActive(false);
            _curAutoTime = 0;
            HotfixUIUtil.RemoveTickTimeOutTime(ref typeEffectOnFinished_OnTypeFinish);
            _typeEffect.Finish();
            
            _dialogLabel.text = dialogueStr;
            if (dialogueStr.Length > 0)
            {
                _isFinish = false;
                _isShowOver = false;
                // The timeout lasts the typewriter's full running time, so onTypeFinish fires on
                // schedule; empty text skips typing and finishes at once.
                typeEffectOnFinished_OnTypeFinish = Tick.
                    AddTimeoutInvoke(onTypeFinish, HotfixUIUtil.GetTypewriterEffectAllTime(_typeEffect));
                _typeEffect.Play();
            }
            else
            {
                onTypeFinish();
            }
        }

        /// <summary>
        /// Here the title is the definition's name and the subtitle is its content. Both fades
        /// restart from the beginning, and completion is timed from the title fade's delay plus its
        /// duration, whatever the subtitle's timing is.
        /// </summary>
        private void PlayOpeningText(string title, string subTitle, Vector2 titlePoint, Vector2 subTitlePoint)
        {
            _openingTitleTween.ResetToBeginning();
            _openingTitleTween.PlayForward();
           
            _openingSubTitleTween.ResetToBeginning();
            _openingSubTitleTween.PlayForward();

            HotfixUIUtil.RemoveTickTimeOutTime(ref openTweenFinished_OnTypeFinish);
            openTweenFinished_OnTypeFinish = Tick.
                AddTimeoutInvoke(onTypeFinish, _openingTitleTween.delay + _openingTitleTween.duration);

            _openingTitle.transform.localPosition = titlePoint;
            _openingSubTitle.transform.localPosition = subTitlePoint;
            var titleTypewriterEffect = _openingTitle.GetComponent<TypewriterEffect>();
            var subTitleTypewriterEffect = _openingSubTitle.GetComponent<TypewriterEffect>();
           
            // A TypewriterEffect on either label is optional; it is finished before the new text
            // is set, so a run still in progress does not carry over.
            if (titleTypewriterEffect != null)
            {
                titleTypewriterEffect.Finish();
                _openingTitle.text = title;
                titleTypewriterEffect.Play();
            }
            else
            {
                _openingTitle.text = title;
            }

            if (subTitleTypewriterEffect != null)
            {
                subTitleTypewriterEffect.Finish();
                _openingSubTitle.text = subTitle;
                subTitleTypewriterEffect.Play();
            }
            else
            {
                _openingSubTitle.text = subTitle;
            }
        }

        /// <summary>
        /// Disables the three panel tweens and rewinds them to their start; the panel alpha is not
        /// set here.
        /// </summary>
        public void Stop()
        {
            _tweenPos.enabled = false;
            _tweenAlpha.enabled = false;
            _tweenScale.enabled = false;
            _tweenPos.ResetToBeginning();
            _tweenAlpha.ResetToBeginning();
            _tweenScale.ResetToBeginning();
        }
        /// <summary>
        /// Shows the whole text at once; onTypeFinish is called only while the typing timeout is
        /// still pending.
        /// </summary>
        public void FinishType()
        {
            _typeEffect.Finish();
            if (typeEffectOnFinished_OnTypeFinish != -1)
            {
                onTypeFinish();
            }
        }

        /// <summary>
        /// Cancels the typing timer and any running countdown before starting a new one. In auto
        /// mode the mark restarts empty and green, and FramInvoke then runs every frame. In manual
        /// mode a delay above 0.01 s sets isFinish later; a shorter delay sets it right away.
        /// </summary>
        private void onTypeFinish()
        {
            _isShowOver = true;
            HotfixUIUtil.RemoveTickTimeOutTime(ref typeEffectOnFinished_OnTypeFinish);
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            Tick.RemoveFrameInvoke(FramInvoke);
            if (_isAuto)
            {
                _curAutoTime = 0;
                _autoMark.gameObject.SetActive(true);
                _autoMark.fillAmount = 0;
                _autoMark.color = new Color(0, 1, 0, 1);
                Tick.AddFrameInvoke(FramInvoke);
            }
            else
            {
                if (_delayTime > 0.01)
                {
                    Tick.AddTimeoutInvoke(TimeoutInvoke, _delayTime);
                }
                else
                {
                    TimeoutInvoke();
                }
            }
        }

        private void TimeoutInvoke()
        {
            _isFinish = true;
        }

        /// <summary>
        /// Example: with dialogAutoTime 4 and 1 s elapsed, progress is 0.25, so fill is 0.25 and
        /// the colour is (0.25, 0.75, 0), moving from green to red. Progress is capped at 1, and
        /// isFinish is set from 4 s on. The frame callback stays registered until the next Play,
        /// onTypeFinish or OnDisable.
        /// </summary>
        private void FramInvoke()
        {
            _curAutoTime += Time.deltaTime;
            var process = _curAutoTime / ProjectDefined.GetInstance().dialogAutoTime;
            process = process > 1 ? 1 : process;
            _autoMark.fillAmount = process;
            _autoMark.color = new Color(process, 1 - process, 0, 1);
            if (_curAutoTime >= ProjectDefined.GetInstance().dialogAutoTime)
            {
                _isFinish = true;
            }
        }

        /// <summary>
        /// The new mode applies from the next onTypeFinish. Switching to manual hides the countdown
        /// mark at once.
        /// </summary>
        public void SetAuto(bool isAuto)
        {
            _isAuto = isAuto;
            _manualMark.SetActive(!isAuto);
            if (!isAuto)
            {
                _autoMark.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// A null clip is ignored. The handler is removed before it is added, so it is attached
        /// only once.
        /// </summary>
        private void VoiceLoadSuccess(AudioClip clip)
        {
            if (clip != null)
            {
                _audioEvent.OnPlayEndEvent -= OnPlayEndEvent;
                _audioEvent.OnPlayEndEvent += OnPlayEndEvent;
                SoundManager.PlayIntroduceAudio(clip, false, 0.3f);
            }
        }

        private void OnReverseComplete()
        {
            if (_reverseOnComplete != null)
            {
                _reverseOnComplete();
                _reverseOnComplete = null;
            }
        }
    }
}
