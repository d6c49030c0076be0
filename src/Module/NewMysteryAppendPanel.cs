/*
 * Drives a hotfix UI panel for the current round of a staged challenge: its round label and buff
 * text, a row of card slots with a point count, and a horizontal loop list of enemy levels marked
 * passed, current or dying. Plain refreshes read NewMysteryAppendManager.Data. After a fight, the
 * pending fightEndData on the manager's view controller drives a timed replay: it shows the
 * start-of-fight cards and levels and animates the change. If the round advanced, the replay then
 * runs a ban-hero check that leads to a spawn animation of the new round, and PlayEnd clears the
 * pending data. While the replay runs, the controller's isPlay flag is true and the stop, fight,
 * card list, hero list and help handlers return early. Card animation runs as one coroutine in
 * cardCoroutine and the enemy stages are chained with Tick timeouts, so StopAllAnim cancels both
 * before a new sequence starts.
 */
using System;
using Qingame.Sproto;
using Qingame.Utils;
using System.Collections;
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;

namespace Dalnoro.Module
{
    public class NewMysteryAppendPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Loop list added in Awake onto the scroll view object; every enemy refresh rebuilds its
        /// whole entry list through Init.
        /// </summary>
        private HotfixCurrencyLoopScrollView _monsterSv;
        private GameObject helpBtn;
        private int cellWidth;
        /// <summary>
        /// One entry per child of the CardGroup grid, in child order; slot i shows entry i of
        /// whichever card list is being displayed.
        /// </summary>
        private List<MysteryAppendCardItem> _cardItems = new List<MysteryAppendCardItem>();
        private GameObject DesEffectNode;
        private UILabel _desLabel1_Effect;
        private UILabel _desLabel2_Effect;
        private GameObject _beforePanel;
        private PrefabMount _perfabMount;
        private GameObject  _mysteryAppendCardItem;
        private GameObject  _newMysteryEnemyShowItem;
        private UIGrid _btnGrid;
        private GameObject  _stopBtn;
        private GameObject  _heroListBtn;
        private GameObject  _fightBtn;
        private ToggleButton  _boxButton;
        private UILabel _desLabel1;
        private UILabel _desLabel2;
        private UILabel _cardPointLabel;
        private GameObject  _cardListBtn;
        private UIScrollView _newMysteryAppendPanelSv;
        private UIGrid _scrollViewGrid;
        /// <summary>
        /// Handle of the running card animation; RefreshCardsWithAnim and RefreshCrardWithAnim stop
        /// the previous one before storing a new one, and StopAllAnim stops it.
        /// </summary>
        public Coroutine cardCoroutine;
        /// <summary>
        /// Resolves fixed child paths and PrefabMount prefabs; a missing path fails here with a
        /// null reference, except BoxButton, which is optional, so every later use of _boxButton
        /// checks for null first.
        /// </summary>
        private void GenAwake()
        {
            this._perfabMount = this.transform.GetComponent<PrefabMount>();
            this._mysteryAppendCardItem = _perfabMount.GetGameObject("MysteryAppendCardItem");
            this._newMysteryEnemyShowItem = _perfabMount.GetGameObject("NewMysteryEnemyShowItem");
            this._btnGrid = this.transform.Find("_beforePanel/RightBottom/_btnGrid").GetComponent<UIGrid>();
            this._stopBtn = this.transform.Find("_beforePanel/RightBottom/_btnGrid/_stopBtn").gameObject;
            this._heroListBtn = this.transform.Find("_beforePanel/RightBottom/_btnGrid/_heroListBtn").gameObject;
            this._fightBtn = this.transform.Find("_beforePanel/RightBottom/_btnGrid/_fightBtn").gameObject;
            var boxButtonTs=_btnGrid.transform.Find("BoxButton");
            if (boxButtonTs != null)
            {
                this._boxButton = boxButtonTs.GetComponent<ToggleButton>();
            }
            this._desLabel1 = this.transform.Find("_beforePanel/_desLabel1").GetComponent<UILabel>();
            this._desLabel2 = this.transform.Find("_beforePanel/_desLabel1/_desLabel2").GetComponent<UILabel>();
            this._cardPointLabel = this.transform.Find("_beforePanel/CardGroup/_cardPointLabel").GetComponent<UILabel>();
            this._cardListBtn = this.transform.Find("_beforePanel/CardGroup/_cardListBtn").gameObject;
            this._newMysteryAppendPanelSv = this.transform.Find("Scroll View").GetComponent<UIScrollView>();
            this._scrollViewGrid = this.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
        }
        public override void Awake()
        {
            _beforePanel = transform.Find("_beforePanel").gameObject;
            DesEffectNode = transform.Find("_beforePanel/DesEffectNode").gameObject;
            _desLabel1_Effect = transform.Find("_beforePanel/DesEffectNode/_desLabel1").GetComponent<UILabel>();
            _desLabel2_Effect = transform.Find("_beforePanel/DesEffectNode/_desLabel2").GetComponent<UILabel>();

            this.maskClickClose = false;
            // GenAwake must run before the scroll setup below, which reads
            // _newMysteryAppendPanelSv, _scrollViewGrid and _newMysteryEnemyShowItem assigned
            // there.
            GenAwake();
            CardItemsAwake();
            this.helpBtn = this.transform.Find("_beforePanel/Title/HelpBtn").gameObject;
            // The loop list takes its cell size from the grid laid out in the prefab and arranges
            // the enemy item prefab horizontally.
            _monsterSv = _newMysteryAppendPanelSv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            cellWidth =(int)_scrollViewGrid.cellWidth;
            _monsterSv.ConfigScrollView(_newMysteryEnemyShowItem, ArrangeDirection.Horizontal, _scrollViewGrid.cellWidth, _scrollViewGrid.cellHeight, 0f, 1, false);
            _beforePanel = transform.Find("_beforePanel").gameObject;
        }

        private void CardItemsAwake()
        {
            // Clearing first keeps the list from growing if this runs again.
            _cardItems.Clear();
            var grid = this.transform.Find("_beforePanel/CardGroup/Grid").GetComponent<UIGrid>();
            for (int i = 0; i < grid.transform.childCount; i++)
            {
                MysteryAppendCardItem item = HotfixUIUtil.GetOrAddHotfixItemComponent<MysteryAppendCardItem>(grid.transform.GetChild(i));
                _cardItems.Add(item);
            }
        }

        /// <summary>
        /// Starts hidden and picks one of three paths: a pending fight result replays with
        /// animation, existing Data is drawn directly, and with neither the manager is asked to
        /// initialize. In that last case nothing here shows the panel, so content appears only when
        /// a later refresh, such as the OnInitInfoBack handler, runs.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            if (_boxButton != null) _boxButton.gameObject.SetActive(false);
            _beforePanel.gameObject.SetActive(false);
            if (NewMysteryAppendManager.newMysteryAppendViewController.fightEndData!=null)
    {
                RefreshBoxButton();
                if (NewMysteryAppendManager.newMysteryAppendViewController.fightEndData.endId> NewMysteryAppendManager.newMysteryAppendViewController.fightEndData.startId)
                {
                    RefreshUIWithAnim();
                }
                else
                {
                    RefreshUIWithAnim();
                }
            }
            else if(NewMysteryAppendManager.Data != null)
            {
                RefreshUI();
            }
            else
            {
                NewMysteryAppendManager.Init();
            }
        }
        /// <summary>
        /// Immediate, unanimated redraw of everything from Data; also decides whether the hero
        /// limit panel must be shown for the current round.
        /// </summary>
        public void RefreshUI()
        {
            _beforePanel.gameObject.SetActive(true);
            DesEffectNode.gameObject.SetActive(false);
            // Data.Id passed through HotTextUtil.NumToChinese fills the localized round format;
            // the buff line gets null when Data has no Buff.
            _desLabel1.text = string.Format(LangDefined.GetText("第{0}轮"),HotTextUtil.NumToChinese(NewMysteryAppendManager.Data.Id.ToString()));
            _desLabel2.text = NewMysteryAppendManager.Data.Buff?.des;
            RefreshCardPoint();
            RefreshCards();
            RefreshEnemy();
            RefreshBoxButton();
            // When the round needs a ban, count fight heroes the manager reports alive. With none
            // alive there is nothing to choose, so hasBanHero is set without opening the limit
            // panel; three fight heroes with one alive opens NewMysteryLimitHeroPanel.
            if (NewMysteryAppendManager.Data.NeedBanHero)
            {
                int aliveCount = 0;
                foreach (var item in NewMysteryAppendManager.Data.fightHero)
                {
                    if (NewMysteryAppendManager.IsAliveHero(item))
                    {
                        aliveCount++;
                    }
                }
                if (aliveCount == 0)
                {
                    NewMysteryAppendManager.Data.hasBanHero = true;
               }
                else
                {
                    UIManager.ShowModule(HotfixUIModuleName.NewMysteryLimitHeroPanel);
                }
            }
            else
            {
                // Hiding keeps the limit panel from staying open for a round that needs no ban.
                UIManager.HideModule(HotfixUIModuleName.NewMysteryLimitHeroPanel, true);
            }
        }
        /// <summary>
        /// The box shows only while isHistoryAward is set, its selected state mirroring
        /// getedHistory; it stays absent when the prefab has no BoxButton.
        /// </summary>
        void RefreshBoxButton()
        {
            if (_boxButton == null) return;
            if (NewMysteryAppendManager.isHistoryAward)
            {
                _boxButton.gameObject.SetActive(true);
                _boxButton.selected = NewMysteryAppendManager.getedHistory;
            }
            else
            {
                _boxButton.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Extra seconds added to the spawn wait in RefreshEnemyChange_2 before PlayEnd fires.
        /// </summary>
        public static float desLabelEffectTime = 1;
        /// <summary>
        /// Starts the post-fight replay: cancels any running sequence, raises isPlay to lock the
        /// buttons, animates the cards from fightEndData and shows the enemy list as it stood at
        /// fight start.
        /// </summary>
        public void RefreshUIWithAnim()
        {
            _beforePanel.gameObject.SetActive(true);
            DesEffectNode.gameObject.SetActive(false);
            StopAllAnim();
            NewMysteryAppendManager.newMysteryAppendViewController.isPlay = true;
            RefreshCardsWithAnim(NewMysteryAppendManager.newMysteryAppendViewController.fightEndData);
            RefreshEnemyChange_1();
        }
        /// <summary>
        /// Same as RefreshUIWithAnim except that the enemy list goes straight to the spawn stage of
        /// RefreshEnemyChange_2, skipping the dying stage and the ban-hero check.
        /// </summary>
        public void RefreshUIByStop()
        {
            _beforePanel.gameObject.SetActive(true);
            DesEffectNode.gameObject.SetActive(false);
            StopAllAnim();
            NewMysteryAppendManager.newMysteryAppendViewController.isPlay = true;
            RefreshCardsWithAnim(NewMysteryAppendManager.newMysteryAppendViewController.fightEndData);
            RefreshEnemyChange_2();
        }
        /// <summary>
        /// Timing values for the wait formulas: a per-entry step times the number of animated
        /// entries, plus a fixed duration.
        /// </summary>
        public static float monsterDieStep = 0.5f;
        public static float monsterDieTime = 1.6f;
        public static float monsterSpawnStep = 0.5f;
        public static float monsterSpawnTime = 1.6f;
        public void RefreshCardPoint()
        {
            _cardPointLabel.text = NewMysteryAppendManager.Data.Point.ToString();
        }
        /// <summary>
        /// Shows Data.Cards slot by slot; slots past the end of the list get 0. Example: five slots
        /// and three cards leave slots 3 and 4 showing 0.
        /// </summary>
        public void RefreshCards()
        {
            for (int i = 0; i < _cardItems.Count; i++)
            {
                if(NewMysteryAppendManager.Data.Cards.Count> i)
                {
                    _cardItems[i].Show(NewMysteryAppendManager.Data.Cards[i]);
                }
                else
                {
                    _cardItems[i].Show(0);
                }
            }
        }
        /// <summary>
        /// Replaces any running card coroutine with the start-to-end replay of the given fight
        /// result.
        /// </summary>
        public void RefreshCardsWithAnim(FightEndDataTemp dataTemp)
        {
            if (cardCoroutine != null)
            {
                Tick.StopCoroutineInvoke(cardCoroutine);
            }
            cardCoroutine = Tick.StartCoroutineInvoke(RefreshCardCoroutine1(dataTemp));
        }

        /// <summary>
        /// Replaces any running card coroutine with the diff against setCardTemp.
        /// </summary>
        public void RefreshCrardWithAnim()
        {
            if (cardCoroutine != null)
            {
                Tick.StopCoroutineInvoke(cardCoroutine);
            }
            cardCoroutine = Tick.StartCoroutineInvoke(RefreshCardCoroutine());
        }
        /// <summary>
        /// Seconds between card steps in both card coroutines.
        /// </summary>
        private const float cartEffectStep = 0.3f;
        /// <summary>
        /// Shows startCard in every slot, waits one step, then walks the slots either list reaches,
        /// showing the end card or 0, playing the slot effect and waiting one step each. Example:
        /// two start cards and three end cards animate slots 0 to 2, taking 0.3 + 3 × 0.3 = 1.2
        /// seconds.
        /// </summary>
        public IEnumerator RefreshCardCoroutine1(FightEndDataTemp dataTemp)
        {
            _cardPointLabel.text = NewMysteryAppendManager.Data.Point.ToString();
            for (int i = 0; i < _cardItems.Count; i++)
            {
               if(dataTemp.startCard.Count> i)
               {
                    _cardItems[i].ShowByCardId(dataTemp.startCard[i]);
                }
               else
               {
                    _cardItems[i].ShowByCardId(0);
                }
            }
            yield return new WaitForSeconds(cartEffectStep);
            _cardPointLabel.text = NewMysteryAppendManager.Data.Point.ToString();
            for (int i = 0; i < _cardItems.Count; i++)
            {
                // Slots beyond both lists are skipped without a wait, so empty trailing slots add
                // no delay.
                if (dataTemp.endCard.Count > i|| dataTemp.startCard.Count > i)
                {
                    if (dataTemp.endCard.Count > i)
                    {
                        _cardItems[i].ShowByCardId(dataTemp.endCard[i]);
                    }
                    else
                    {
                        _cardItems[i].ShowByCardId(0);
                    }
                    _cardItems[i].ShowEffect();
                    yield return new WaitForSeconds(cartEffectStep);
                }
            }
        }
        /// <summary>
        /// Snapshot of Data.Cards taken just before the card list panel opens; RefreshCardCoroutine
        /// compares against it to find changed slots.
        /// </summary>
        public List<uint> setCardTemp = new List<uint>();
        /// <summary>
        /// Updates only slots whose card differs from the snapshot, a missing entry on either side
        /// counting as 0. A newly filled slot plays its effect and waits one step; a slot that
        /// became 0 updates at once. Example: snapshot [4,7] and cards [4,9,2] update slots 1 and
        /// 2, waiting 0.6 seconds.
        /// </summary>
        public IEnumerator RefreshCardCoroutine()
        {
            for (int i = 0; i < _cardItems.Count; i++)
            {
                uint setC = 0;
                if (setCardTemp.Count > i)
                {
                    setC = setCardTemp[i];
                }
                uint get = 0;
                if (NewMysteryAppendManager.Data.Cards.Count > i)
                {
                    get = NewMysteryAppendManager.Data.Cards[i];
                }
                if (get != setC)
                {
                    if (get != 0)
                    {
                        _cardItems[i].Show(get);
                        _cardItems[i].ShowEffect();
                        yield return new WaitForSeconds(cartEffectStep);
                    }
                    else
                    {
                        _cardItems[i].Show(get);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the enemy list for the round at fight start (startId), marking levels already
        /// passed then and levels that now play a death animation, then either schedules the
        /// ban-hero check or ends the replay.
        /// </summary>
        public void RefreshEnemyChange_1()
        {
            uint levelId = NewMysteryAppendManager.newMysteryAppendViewController.fightEndData.startId;
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            var def = NewMysteryAppendDefined.GetInstance().GetDef(levelId);
            // pass stays true through levels found in startLevel until the first level that is
            // not; that level gets cur and every later level has pass false. Example: levels
            // [a,b,c] with startLevel {a} give a passed, b current, b and c not passed.
            bool pass = true;
            int showDieIndex = 0;
            for (int i = 0; i < def.levelId.Length; i++)
            {
                uint level = def.levelId[i];
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.uid = def.levelId[i];
                info.hotfixExtendedDict = new Dictionary<string, object>();
                NewMysteryEnemyShowInfo shwoInfo = new NewMysteryEnemyShowInfo();
                info.hotfixExtendedDict["info"] = shwoInfo;
                shwoInfo.id = levelId;
                shwoInfo.index = i;
                if (!NewMysteryAppendManager.newMysteryAppendViewController.fightEndData.startLevel.Contains(level))
                {
                    shwoInfo.cur = pass;
                    pass = false;
                }
                shwoInfo.pass = pass;
                if (!shwoInfo.pass)
                {
                    // A level not passed at fight start shows dying if the manager now reports it
                    // passed or current; only dying entries get consecutive animIndex values 0, 1,
                    // 2 and so on.
                    shwoInfo.ShowDie = shwoInfo.pass != NewMysteryAppendManager.GetLevelIsPassNow(levelId, def.levelId[i]) || NewMysteryAppendManager.GetLevelIsCur(levelId, def.levelId[i]);
                    if (shwoInfo.ShowDie)
                    {
                        shwoInfo.animIndex = showDieIndex;
                        showDieIndex++;
                    }
                }
                shwoInfo.lastLevel = i == def.levelId.Length - 1;
                infos.Add(info);
            }
            _monsterSv.Init(infos, -1, true);
            // Labels show the start round and start buff so the text matches this list until the
            // spawn stage puts the new round on DesEffectNode.
            _desLabel1.text = string.Format(LangDefined.GetText("第{0}轮"), HotTextUtil.NumToChinese(NewMysteryAppendManager.newMysteryAppendViewController.fightEndData.startId.ToString()));
            _desLabel2.text = NewMysteryAppendDefined.GetInstance().GetPassive(NewMysteryAppendManager.newMysteryAppendViewController.fightEndData.startBuff).des;
            // The wait covers the staggered deaths plus one step. Example: two dying levels give
            // (2 + 1) × 0.5 + 1.6 = 3.1 seconds.
            float time = ((showDieIndex + 1) * monsterDieStep) + monsterDieTime;
            // Only a fight that moved to a higher round goes on to the ban check and spawn stage;
            // otherwise the replay ends here, clearing fightEndData and isPlay so the buttons
            // unlock.
            if (NewMysteryAppendManager.newMysteryAppendViewController.fightEndData.endId > NewMysteryAppendManager.newMysteryAppendViewController.fightEndData.startId)
            {
                Tick.RemoveTimeoutInvoke(CheckBanHero);
                Tick.AddTimeoutInvoke(CheckBanHero, time);
            }
            else
            {
                Tick.RemoveTimeoutInvoke(RefreshEnemyChange_2);
                NewMysteryAppendManager.newMysteryAppendViewController.fightEndData = null;
                 NewMysteryAppendManager.newMysteryAppendViewController.isPlay = false;
                StopAllAnim();

            }
        }

        /// <summary>
        /// Spawn stage: shows the effect node with the new round's label and buff from Data,
        /// rebuilds the enemy list with every entry spawning and animIndex equal to its position,
        /// then schedules PlayEnd.
        /// </summary>
        public void RefreshEnemyChange_2()
        {
            DesEffectNode.gameObject.SetActive(true);

            _desLabel1_Effect.text = string.Format(LangDefined.GetText("第{0}轮"), HotTextUtil.NumToChinese(NewMysteryAppendManager.Data.Id.ToString()));
            _desLabel2_Effect.text = NewMysteryAppendManager.Data.Buff?.des;
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            var def = NewMysteryAppendDefined.GetInstance().GetDef(NewMysteryAppendManager.Data.Id);
            for (int i = 0; i < def.levelId.Length; i++)
            {
                uint levelId = NewMysteryAppendManager.Data.Id;
                uint level = def.levelId[i];
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.uid = def.levelId[i];
                info.hotfixExtendedDict = new Dictionary<string, object>();
                NewMysteryEnemyShowInfo shwoInfo = new NewMysteryEnemyShowInfo();
                info.hotfixExtendedDict["info"] = shwoInfo;
                shwoInfo.id = levelId;
                shwoInfo.index = i;
                shwoInfo.pass = NewMysteryAppendManager.GetLevelIsPassNow(levelId, level);
                shwoInfo.cur = NewMysteryAppendManager.GetLevelIsCur(levelId, level);
                shwoInfo.ShowSpown = true;
                shwoInfo.animIndex = i;
                shwoInfo.lastLevel = i == def.levelId.Length - 1;
                infos.Add(info);
            }
            _monsterSv.Init(infos, -1, true);
            // Example: four levels give 4 × 0.5 + 1.6 + 1 = 4.6 seconds before PlayEnd.
            float time = (def.levelId.Length * monsterSpawnStep) + monsterSpawnTime + desLabelEffectTime;
            Tick.AddTimeoutInvoke(PlayEnd, time);
        }

        /// <summary>
        /// Last step of the replay: drops the pending result so later Init or result-close calls
        /// draw plainly, and unlocks the buttons.
        /// </summary>
        public void PlayEnd()
        {
            NewMysteryAppendManager.newMysteryAppendViewController.fightEndData = null;
            NewMysteryAppendManager.newMysteryAppendViewController.isPlay = false;
            StopAllAnim();
        }

        /// <summary>
        /// Runs after the dying stage. It reaches the spawn stage through OnBanHero when no ban is
        /// needed or no fight hero is alive; otherwise it only opens the limit panel, and the
        /// subscribed OnBanHero handler continues once the manager raises that event.
        /// </summary>
        public void CheckBanHero()
        {
            if (NewMysteryAppendManager.Data.NeedBanHero)
            {
                int aliveCount = 0;
                foreach (var item in NewMysteryAppendManager.Data.fightHero)
                {
                    if (NewMysteryAppendManager.IsAliveHero(item))
                    {
                        aliveCount++;
                    }
                }
                if (aliveCount == 0)
                {
                    NewMysteryAppendManager.Data.hasBanHero = true;
                    OnBanHero();
                }
                else
                {
                    UIManager.ShowModule(HotfixUIModuleName.NewMysteryLimitHeroPanel);
                }
            }
            else
            {
                OnBanHero();
            }
        }
        /// <summary>
        /// Cancels the card coroutine and the CheckBanHero and PlayEnd timeouts, so a new sequence
        /// can start without an older step firing later.
        /// </summary>
        public void StopAllAnim()
        {
            if (cardCoroutine != null)
            {
                Tick.StopCoroutineInvoke(cardCoroutine);
            }
            Tick.RemoveTimeoutInvoke(PlayEnd);
            Tick.RemoveTimeoutInvoke(CheckBanHero);
            Tick.RemoveTimeoutInvoke(RefreshEnemyChange_2);
        }
        /// <summary>
        /// Unanimated enemy list for the current round from Data, marking passed and current
        /// levels; does nothing when the round has no definition, and passes false as the last Init
        /// argument where the animated builders pass true.
        /// </summary>
        public void RefreshEnemy()
        {
            uint levelId = NewMysteryAppendManager.Data.Id;
            NewMysteryAppendDefintion def = NewMysteryAppendDefined.GetInstance().GetDef(NewMysteryAppendManager.Data.Id);
            if (def != null)
            {
                List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < def.levelId.Length; i++)
                {
                    uint level = def.levelId[i];
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.uid = level;
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    NewMysteryEnemyShowInfo shwoInfo = new NewMysteryEnemyShowInfo();
                    info.hotfixExtendedDict["info"] = shwoInfo;
                    shwoInfo.id = NewMysteryAppendManager.Data.Id;
                    shwoInfo.index = i;
                    shwoInfo.pass = NewMysteryAppendManager.GetLevelIsPassNow(levelId, level);
                    shwoInfo.cur = NewMysteryAppendManager.GetLevelIsCur(levelId, level);
                    shwoInfo.lastLevel = i == def.levelId.Length - 1;
                    infos.Add(info);
                }
                _monsterSv.Init(infos, -1,false);
            }
        }
        public override void OnDestory()
        {

        }

        /// <summary>
        /// Mirrors OnEnable and also halts any replay and clears isPlay; fightEndData is left in
        /// place, so the next Init with a pending result replays it.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(helpBtn).onClick -= OnClickHelpBtn;
            UIEventListener.Get(_cardListBtn).onClick -= OnClickCardListBtn;
            UIEventListener.Get(_stopBtn).onClick -= OnClickStop;
            UIEventListener.Get(_heroListBtn).onClick -= OnClickHeroListBtn;
            UIEventListener.Get(_fightBtn).onClick -= OnClickFight;
            if (_boxButton != null) UIEventListener.Get(_boxButton).onClick -= OnBoxClick;
            NewMysteryAppendManager.OnInitInfoBack -= OnInitInfoBack;
            NewMysteryAppendManager.OnGetCard -= OnGetCard;
            NewMysteryAppendManager.OnRefreshCard -= OnRefreshCard;
            NewMysteryAppendManager.OnSetCard -= OnSetCard;
            NewMysteryAppendManager.OnBanHero -= OnBanHero;
            StopAllAnim();
            NewMysteryAppendManager.newMysteryAppendViewController.isPlay = false;
            UIManager.RemoveEventListener(nameof(AdventureResultPanel), "OnClose", OnResultClose);
            UIManager.RemoveEventListener(HotfixUIModuleName.NewMysteryCardListPanel, "OnClose", OnCardSetPanelClose);
            NewMysteryAppendManager.OnGetAward -= OnGetAward;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(helpBtn).onClick += OnClickHelpBtn;
            UIEventListener.Get(_cardListBtn).onClick += OnClickCardListBtn;
            UIEventListener.Get(_stopBtn).onClick += OnClickStop;
            UIEventListener.Get(_heroListBtn).onClick += OnClickHeroListBtn;
            UIEventListener.Get(_fightBtn).onClick += OnClickFight;
            if (_boxButton != null) UIEventListener.Get(_boxButton).onClick += OnBoxClick;
            NewMysteryAppendManager.OnInitInfoBack += OnInitInfoBack;
            NewMysteryAppendManager.OnGetCard += OnGetCard;
            NewMysteryAppendManager.OnRefreshCard += OnRefreshCard;
            NewMysteryAppendManager.OnSetCard += OnSetCard;
            NewMysteryAppendManager.OnBanHero += OnBanHero;
            UIManager.AddEventListener(nameof(AdventureResultPanel), "OnClose", OnResultClose);
            UIManager.AddEventListener(HotfixUIModuleName.NewMysteryCardListPanel, "OnClose", OnCardSetPanelClose);
            NewMysteryAppendManager.OnGetAward += OnGetAward;
        }

        /// <summary>
        /// Claiming the reward changes getedHistory, so only the box is redrawn.
        /// </summary>
        private void OnGetAward()
        {
            RefreshBoxButton();
        }
        /// <summary>
        /// Opens the award panel until the history reward is claimed, afterwards only shows a tip;
        /// unlike the other buttons it is not blocked by isPlay.
        /// </summary>
        private void OnBoxClick(GameObject go)
        {
            if (!NewMysteryAppendManager.getedHistory)
            {
                UIManager.ShowModule(HotfixUIModuleName.HeroPathPVEOneAwardPanel, true);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"));
            }
        }

        /// <summary>
        /// Entry to the spawn stage, both from CheckBanHero and from the manager's event; ignored
        /// when no fight result is pending.
        /// </summary>
        private void OnBanHero()
            {
            if(NewMysteryAppendManager.newMysteryAppendViewController.fightEndData != null)
            {
                RefreshEnemyChange_2();
            }
        }

        /// <summary>
        /// When the fight result panel closes, a pending result replays with animation, otherwise
        /// the panel redraws from Data.
        /// </summary>
        private void OnResultClose(object obj)
        {
            if (NewMysteryAppendManager.newMysteryAppendViewController.fightEndData != null)
            {
                if (NewMysteryAppendManager.newMysteryAppendViewController.fightEndData.endId > NewMysteryAppendManager.newMysteryAppendViewController.fightEndData.startId)
                {
                    RefreshUIWithAnim();
                }
                else
                {
                    RefreshUIWithAnim();
                }
            }else
            {
                RefreshUI();
            }
        }

        private void OnSetCard()
        {
         
        }
        /// <summary>
        /// Animates only the slots changed while the card list panel was open.
        /// </summary>
        private void OnCardSetPanelClose(object parm)
        {
            RefreshCrardWithAnim();
        }

        /// <summary>
        /// Card refresh and card gain only redraw the point count; the slots are not redrawn here.
        /// </summary>
        private void OnRefreshCard()
        {
            RefreshCardPoint();
        }

        private void OnGetCard(uint obj)
        {
            RefreshCardPoint();
        }

        /// <summary>
        /// Called by the fight settings panel; passes its skip flag and false to the manager.
        /// </summary>
        private void EnterFight(FightParam obj)
        {
            NewMysteryAppendManager.EnterFight(obj.isSkipFight, false);
        }

        /// <summary>
        /// Type 1 redraws everything, 2 only the box, and 3 runs the spawn replay through
        /// RefreshUIByStop and then redraws the box.
        /// </summary>
        private void OnInitInfoBack(uint initType)
        {
            if (initType == 1)
            {
                RefreshUI();
            }
            else if (initType == 2)
            {
                RefreshBoxButton();
            }
            else if (initType == 3)
            {
                RefreshUIByStop();
                RefreshBoxButton();
            }
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void Start()
        {

        }
        /// <summary>
        /// Locked while a replay plays, the tip appearing only on Windows editor or player builds;
        /// on confirm, asks the manager to stop the challenge.
        /// </summary>
        private void OnClickStop(GameObject go)
        {
            if (NewMysteryAppendManager.newMysteryAppendViewController.isPlay)
            {
                if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    UIManager.ShowFloatTips("正在播放动画");
                }
                return;
            }
            UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("放弃挑战后，需要从第一轮重新挑战，并且已经获得的首通奖励不能重复获得，是否确定？"),(x)=> {
                NewMysteryAppendManager.Stop(null);
            });
        }

        /// <summary>
        /// Snapshots the current cards before opening the card list panel so RefreshCardCoroutine
        /// can diff them when it closes.
        /// </summary>
        private void OnClickCardListBtn(GameObject go)
        {
            if (NewMysteryAppendManager.newMysteryAppendViewController.isPlay)
            {
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    UIManager.ShowFloatTips("正在播放动画");
                }
                return;
            }
            setCardTemp.Clear();
            setCardTemp.AddRange(NewMysteryAppendManager.Data.Cards);
            UIManager.ShowModule(HotfixUIModuleName.NewMysteryCardListPanel);
        }
        /// <summary>
        /// Same isPlay lock, then opens DesPanel with the NewMysteryAppend text definition.
        /// </summary>
        private void OnClickHelpBtn(GameObject go)
        {
            if (NewMysteryAppendManager.newMysteryAppendViewController.isPlay)
            {
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    UIManager.ShowFloatTips("正在播放动画");
                }
                return;
            }
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("NewMysteryAppend"));
        }
        /// <summary>
        /// Refuses a cleared challenge, then opens the fight settings panel with EnterFight as its
        /// go callback and OnHandleItemFunc to fill each hero row.
        /// </summary>
        private void OnClickFight(GameObject go)
        {
            if (NewMysteryAppendManager.newMysteryAppendViewController.isPlay)
            {
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    UIManager.ShowFloatTips("正在播放动画");
                }
                return;
            }
            if (NewMysteryAppendManager.Data.isClear)
            {
                UIManager.ShowFloatTips("已经通关不能挑战");
                return;
            }
            FightParam f = new FightParam();
            f.fightWayType = 109;
            f.showEnemy = false;
            f.goLabelDes = LangDefined.GetText("战斗");
            
            f.goCallBack = EnterFight;
            f.isSaveMode = false;
            f.OnHandleItemFunc = OnHandleItemFunc;
            UIManager.ShowModule("FightSettingPanel2", f);
        }

        /// <summary>
        /// Sets a hero row's HP ratio from the manager's stored state, or full (1) when none is
        /// stored; the MP ratio is 0.5 either way.
        /// </summary>
        private void OnHandleItemFunc(FightSettingHeroListItem item)
        {
            var state = NewMysteryAppendManager.GetHeroState(item.Info.uid, false);
            if (state != null)
            {
                item.hpRatio = state.hpRadio;
                item.mpRatio =0.5F;
            }
            else
            {
                item.hpRatio = 1;
                item.mpRatio = 0.5F;
            }
            item.GetPrivateField<FightSettingHeroListItemIcon>("_icon");
        }

        /// <summary>
        /// Same isPlay lock as the other buttons before opening the hero list panel.
        /// </summary>
        private void OnClickHeroListBtn(GameObject go)
        {
            if (NewMysteryAppendManager.newMysteryAppendViewController.isPlay)
            {
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    UIManager.ShowFloatTips("正在播放动画");
                }
                return;
            }
            UIManager.ShowModule(HotfixUIModuleName.NewMysteryHeroListPanel);
        }
    }
}
