/*
 * Runs one hole of a whack-a-mole activity. A parent handler calls Init to bind the cell and
 * handler, Appear to spawn and animate the animal stored in the cell, and Miss to play the hit or
 * miss ending, which on a hit also flashes a score label. A click on the Animal object while the
 * cell reports isAppear hides the click target and plays a hammer animation and sound. After
 * HAMMER_TIME it raises OnClikEvent so the owner can resolve the hit. Animal instances are built
 * lazily from the PrefabMount by animal id and cached in _animalDic. Only the current one is
 * shown.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using System.Collections;
using Dalnoro.App.Unit;
using System.Collections.Generic;
using Dalnoro.App.Sound;

using Dalnoro.Utils;
using System;
using Qingame.Utils;

using Dalnoro.Mount;

namespace Dalnoro.Module {
    class ActivityWhacAMoleItem : IGameHotFixItemInterface {
        private App.Activity.WhacAMoleGameHandler _handler = null;
        private App.Activity.WhacAmoleCell _cell = null;
        private GameObject _animalObj = null;
        private UILabel _scoreLabel = null;
        private UITweener[] _scoreLabelTweens = null;
        /// <summary>
        /// Filled in Awake from the first score tween's duration; AnimCoroutine waits this long
        /// before hiding the score label.
        /// </summary>
        private float animTime = 0;
        private Coroutine animCoroutine = null;

        /// <summary>
        /// The animal currently on screen; cleared when its hit or dying animation finishes, or by
        /// Init and Stop.
        /// </summary>
        UnitInteractionAnimation _curAnimal = null;
        UnitInteractionAnimation _hammerAni = null;
        const float HAMMER_TIME = 0.2f;
        Coroutine _delayHitCoroutine = null;


        /// <summary>
        /// Keyed by animal id; each entry is a child instance created once in Appear and then
        /// reused by toggling its active state.
        /// </summary>
        private Dictionary<int, UnitInteractionAnimation> _animalDic = new Dictionary<int, UnitInteractionAnimation>();

        private const string Sound_cuizi = "MoleCuizi";
        private const string Sound_yanshu1 = "MoleYanshu1";
        private const string Sound_yanshu2 = "MoleYanshu2";

        private PrefabMount _prefabMount = null;

        public override void Awake() {
            _animalObj = transform.Find("Animal").gameObject;
            _prefabMount = transform.GetComponent<PrefabMount>();
            UIPanel _panel = transform.Find("Panel").GetComponent<UIPanel>();
            _panel.addOrder = 3;
            _scoreLabel = _panel.transform.Find("ScoreLabel").GetComponent<UILabel>();
            _scoreLabelTweens = _scoreLabel.transform.GetComponents<UITweener>();
            if (_scoreLabelTweens != null && _scoreLabelTweens.Length > 0) {
                // Only the first tween's duration is read, so the label is hidden when that tween
                // ends.
                animTime = _scoreLabelTweens[0].duration;
            }
        }

        public override void OnEnable() {
            UIEventListener.Get(_animalObj).onClick += OnClickItem;

            // The hammer is created in Init, so on the first enable it is still null and Init
            // subscribes it instead; later enables restore the handler that OnDisable removed.
            if (_hammerAni != null)
            {
                _hammerAni.OnFinish += OnHammerAniFinish;
            }
        }

        public override void OnDisable() {
            UIEventListener.Get(_animalObj).onClick -= OnClickItem;
            // Detaches every cached animal so no finish callback reaches this item while it is
            // disabled.
            foreach (var item in _animalDic)
            {
                item.Value.OnFinish -= OnAniFinish;
            }
            if (_hammerAni != null)
            {
                _hammerAni.OnFinish -= OnHammerAniFinish;
            }

            _animalObj.SetActive(false);
            _scoreLabel.gameObject.SetActive(false);
            if (_scoreLabelTweens != null && _scoreLabelTweens.Length > 0)
            {
                // animCoroutine is only started in Miss when tweens exist, hence the outer check.
                if (animCoroutine != null)
                {
                    Tick.StopCoroutineInvoke(animCoroutine);
                }
            }
        }

        public void Init(App.Activity.WhacAmoleCell cell, App.Activity.WhacAMoleGameHandler handler) {
            // The hammer is built once per item and scaled by 100, the same as the animal
            // instances.
            if (_hammerAni == null)
            {
                GameObject hammerObj = NGUITools.AddChild(gameObject, _prefabMount.GetGameObject("hammer"));
                hammerObj.transform.localScale = Vector3.one * 100;
                _hammerAni = hammerObj.AddComponent<UnitInteractionAnimation>();
                _hammerAni.OnFinish += OnHammerAniFinish;
            }

            _cell = cell;
            _handler = handler;
            _animalObj.SetActive(false);
            _scoreLabel.gameObject.SetActive(false);

            _curAnimal = null;
            _hammerAni.gameObject.SetActive(false);

            foreach (var item in _animalDic)
            {
                item.Value.gameObject.SetActive(false);
            }

            // Cancels a hit still waiting in DelayHit, so a click from the previous round cannot
            // raise OnClikEvent after rebinding.
            if(_delayHitCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_delayHitCoroutine);
            }
        }

        /// <summary>
        /// Same reset as Init, without rebinding or creating the hammer; it dereferences
        /// _hammerAni, so Init must have run first.
        /// </summary>
        public void Stop()
        {
            _animalObj.SetActive(false);
            _scoreLabel.gameObject.SetActive(false);

            _curAnimal = null;
            _hammerAni.gameObject.SetActive(false);

            foreach (var item in _animalDic)
            {
                item.Value.gameObject.SetActive(false);
            }

            if (_delayHitCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_delayHitCoroutine);
            }
        }

        #region 生成动物
        /// <summary>
        /// Raised with this item's GameObject HAMMER_TIME seconds after an accepted click; the
        /// receiver decides the outcome.
        /// </summary>
        public System.Action<GameObject> OnClikEvent;
        void OnClickItem(GameObject go) {
            // Any click cancels a pending hit, so of several quick clicks only the last accepted
            // one raises the event. A click while the cell is not appearing just cancels.
            if (_delayHitCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_delayHitCoroutine);
            }

            if (_hammerAni != null && _cell.isAppear) {
                // Hiding the click target blocks further clicks until Appear shows it again.
                _animalObj.SetActive(false);
                _hammerAni.gameObject.SetActive(true);
                _hammerAni.PlayAnim(out bool isLoop, ANI_HAMMER, false);

                PlaySound(Sound_cuizi);
                _delayHitCoroutine = Tick.StartCoroutineInvoke(DelayHit());
            }
        }

        static readonly string ANI_APPEAR = "play";
        static readonly string ANI_MISS = "dying";
        static readonly string ANI_STAY = "idle";
        static readonly string ANI_HIT = "hit";

        /// <summary>
        /// Same clip name as ANI_STAY, but it plays on the separate hammer skeleton.
        /// </summary>
        static readonly string ANI_HAMMER = "idle";

        public void Appear() {
            _animalObj.SetActive(true);
            _scoreLabel.gameObject.SetActive(false);

            UnitInteractionAnimation curAni = null;
            // Removing OnAniFinish from all cached animals before adding it to the current one
            // leaves exactly one subscription.
            foreach (var item in _animalDic)
            {
                item.Value.OnFinish -= OnAniFinish;
                item.Value.gameObject.SetActive(false);
            }
            // On a cache miss the prefab is looked up by the id's decimal string. If AddChild
            // returns null, nothing is cached and no animal shows, while _animalObj stays active.
            if (!_animalDic.TryGetValue(_cell.animal ,out curAni))
            {
                GameObject itemObj = NGUITools.AddChild(gameObject, _prefabMount.GetGameObject(_cell.animal.ToString()));
                if (itemObj != null)
                {
                    itemObj.transform.localScale = Vector3.one * 100;
                    curAni = itemObj.AddComponent<UnitInteractionAnimation>();
                    _animalDic[_cell.animal] = curAni;
                }
            }
            if (curAni != null)
            {
                _curAnimal = curAni;
                // Playback speed follows the handler's current timeStage.aniSpeed.
                _curAnimal.GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = _handler.timeStage.aniSpeed;
                _curAnimal.gameObject.SetActive(true);
                _curAnimal.OnFinish += OnAniFinish;
                _curAnimal.PlayAnim(out bool isLoop, ANI_APPEAR, false);
            }
        }

        void OnHammerAniFinish(string aniName)
        {
            _hammerAni.gameObject.gameObject.SetActive(false);
        }

        void OnAniFinish(string aniName)
        {
            // The handler removes itself first, so each subscription handles a single finish.
            // Looping idle therefore never re-triggers it. After "hit" or "dying" the animal is
            // hidden and released.
            if(_curAnimal != null)
            {
                _curAnimal.OnFinish -= OnAniFinish;
            }
            if (aniName == ANI_APPEAR)
            {
                if (_curAnimal != null)
                {
                    _curAnimal.PlayAnim(out bool isLoop, ANI_STAY, true);
                }
            }
            else if (aniName == ANI_MISS || aniName == ANI_HIT)
            {
                if (_curAnimal != null)
                {
                    _curAnimal.gameObject.SetActive(false);
                    _curAnimal = null;
                }
            }
        }

        public void Miss(bool isHit) {
            _animalObj.SetActive(false);

            if (_curAnimal != null)
            {
                string ani = isHit ? ANI_HIT : ANI_MISS;
                // Resubscribe, because OnAniFinish removed itself when the appear animation ended.
                _curAnimal.OnFinish += OnAniFinish;
                _curAnimal.PlayAnim(out bool isLoop, ani, false);
            }

            // The score label appears only on a hit and only when tweens exist. Points come from
            // the rule by animal id: point 10 gives green text ending "+10", point 0 gives "+0",
            // and point -5 gives red text ending "-5" via the number's own sign.
            if (isHit && _scoreLabelTweens != null && _scoreLabelTweens.Length > 0) {
                _scoreLabel.gameObject.SetActive(true);
                this.animCoroutine = Tick.StartCoroutineInvoke(AnimCoroutine());
                var data = _handler.rule.GetAnimalById(_cell.animal);
                if (data != null) {
                    if (data.point >= 0) {
                        _scoreLabel.text = TextColorUtil.GetEmeraldGreen(Defined.LangDefined.GetText("积分") + "+" +
                            data.point.ToString());
                    } else {
                        _scoreLabel.text = TextColorUtil.GetRed(Defined.LangDefined.GetText("积分") + data.point.ToString());
                    }
                }

                for (int i = 0; i < _scoreLabelTweens.Length; i++) {
                    // Resetting before PlayForward restarts every tween from its start even if a
                    // previous one is still running.
                    _scoreLabelTweens[i].ResetToBeginning();
                    _scoreLabelTweens[i].PlayForward();
                }
            }
        }

        IEnumerator DelayHit()
        {
            yield return new WaitForSeconds(HAMMER_TIME);
            this.OnClikEvent?.Invoke(this.gameObject);
        }

        private void ScoreMiss() {
            this._scoreLabel.gameObject.SetActive(false);
        }

        public override void Start() {

        }

        public override void OnDestory() {
        }

        IEnumerator AnimCoroutine() {
            yield return new WaitForSeconds(this.animTime);
            this.ScoreMiss();
        }


        /// <summary>
        /// 加载并播放音频 
        /// </summary>
        /// <param name="name">音频文件名称</param>
        /// <param name="isLoop">音频是否循环</param>
        public void PlaySound(string name, bool isLoop = false)
        {
            AudioClip clip = global::Dalnoro.App.Loader.AssetManager.GetUIBaseAudioClip(name);

            // A missing clip stops whatever panel audio is playing instead of leaving it running.
            // Found clips play at volume 0.6.
            if (clip != null)
            {
                SoundManager.PlayPanelAudio(clip, isLoop, 0.6f);
            }
            else
            {
                SoundManager.StopPanelAudio();
            }
        }

        #endregion
    }
}
