/*
 * Draws one wave entry in a level track: wave number, boss model, state background, arrows and
 * current/passed markers, plus timed spawn and die animations. Init stores a
 * NewMysteryEnemyShowInfo taken from the loop info's "info" key. RefreshUI either draws the entry
 * at once or hands off to a coroutine when ShowSpown or ShowDie is set. The coroutines are delayed
 * by animIndex times step values read from NewMysteryAppendPanel, so entries animate one after
 * another. Only one coroutine per item runs at a time.
 */
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App;
using Dalnoro.App.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class NewMysteryEnemyShowInfo
    {
        public uint id;
        /// <summary>
        /// Zero-based wave position, used both for the displayed wave number and as the index into
        /// the definition's levelId array.
        /// </summary>
        public int index;
        public bool pass;
        public bool lastLevel;
        public bool cur;
        /// <summary>
        /// Position in the stagger order; it multiplies the per-step delay in every coroutine.
        /// </summary>
        public int animIndex;

        public bool ShowDie;
        public bool ShowSpown;
    }
    public class NewMysteryEnemyShowItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// RefreshUI and SpawnCoroutine choose a state by priority: Cur wins over Pass, and Pass
        /// wins over Nomarl.
        /// </summary>
        public enum NewMysteryAppendLevelState
        {
            Nomarl,
            Cur,
            Pass
        }
        private Transform state_Now;
        private Transform state_Normal;
        private Transform state_End;
        private GameObject Arrow1;
        private GameObject Arrow2;
        private GameObject curFlag;
        private GameObject spawnEffect;
        private GameObject dieEffect;

        private UIModelView modelView;
        private NewMysteryEnemyShowInfo _info;

        private GameObject checkBtn;
        private GameObject passFlag;
        private UILabel _waveLabel;

        /// <summary>
        /// The animation currently running. Each Play method stops it before starting another, and
        /// OnDisable stops it too.
        /// </summary>
        private Coroutine _coroutine;

        private Transform transform
        {
            get
            {
                return gameObject.transform;
            }
        }
        public override void Awake()
        {
            state_Now = transform.Find("Bg/Now");
            state_Normal = transform.Find("Bg/Normal");
            state_End = transform.Find("Bg/End");
            spawnEffect = transform.Find("SpawnEffectNode").gameObject;
            dieEffect = transform.Find("DieEffectNode").gameObject;
            _waveLabel = transform.Find("_waveLabel").GetComponent<UILabel>();
            modelView = transform.Find("enemyModel").AddComponent<UIModelView>();
            Arrow1 = transform.Find("Arrow1").gameObject;
            Arrow2 = transform.Find("Arrow2").gameObject;
            curFlag = transform.Find("_curFlag").gameObject;
            passFlag = transform.Find("passFlag").gameObject;
            checkBtn = transform.Find("_checkBtn").gameObject;
        }
        public override void Init(object obj)
        {
            NewMysteryEnemyShowInfo _info = (obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["info"] as NewMysteryEnemyShowInfo;
            this._info = _info;
        }
        /// <summary>
        /// Exactly one of the three background nodes is active after this call.
        /// </summary>
        public void SetState(NewMysteryAppendLevelState state)
        {
            state_Now.gameObject.SetActive(state == NewMysteryAppendLevelState.Cur);
            state_Normal.gameObject.SetActive(state == NewMysteryAppendLevelState.Nomarl);
            state_End.gameObject.SetActive(state == NewMysteryAppendLevelState.Pass);
        }
        public override void RefreshUI()
        {
            // Both effects are reset on every refresh, so a reused item does not keep an effect
            // from its previous data.
            spawnEffect.gameObject.SetActive(false);
            dieEffect.gameObject.SetActive(false);
            if (_info != null)
            {
                // The spawn path returns early. The label, arrows and model are all set up later
                // inside SpawnCoroutine, after its delay.
                if(_info.ShowSpown)
                {
                    PlaySpawn();
                    return;
                }
                // The index is shifted by one for display, so index 0 passes "1" to NumToChinese.
                _waveLabel.text = string.Format(LangDefined.GetText("第{0}波"),HotTextUtil.NumToChinese((_info.index+1).ToString()));

                // Arrow2 shows on passed waves and Arrow1 on waves not yet passed. Neither shows
                // on the last level.
                Arrow2.SetActive(_info.pass && !_info.lastLevel);
                Arrow1.SetActive(!_info.pass && !_info.lastLevel);

                curFlag.SetActive(_info.cur);
                if (_info.cur)
                {
                    SetState(NewMysteryAppendLevelState.Cur);
                }
                else if (_info.pass)
                {
                    SetState(NewMysteryAppendLevelState.Pass);
                }
                else
                {
                    SetState(NewMysteryAppendLevelState.Nomarl);
                }
                checkBtn.SetActive(_info.cur);
                passFlag.SetActive(_info.pass);
                NewMysteryAppendDefintion def = NewMysteryAppendDefined.GetInstance().GetDef(_info.id);
                // The wave's level id is taken from levelId at this entry's index. Together with
                // the section id it selects the level definition that supplies the boss.
                uint levelId = def.levelId[_info.index];
                uint sectionId = def.sectionId;
                MonsterDefinition bossDef=GetBoss(DuplicateDefined.GetInstance().GetLevelDefinition(sectionId, levelId));
                modelView.InitNew(bossDef.unitId, bossDef.rank, 70, null, null, "idle");

                // The model is already set up before this branch. If the manager reports this
                // level as current, the entry plays the set-current animation; otherwise it plays
                // the die animation. Both return before the gray flag below, so the coroutine
                // controls graying.
                if (_info.ShowDie)
                {
                    if(NewMysteryAppendManager.GetLevelIsCur(_info.id,levelId))
                    {
                        PlaySetCur();
                        return;
                    }
                    PlayDie();
                    return;
                }
                modelView.isSetGray = _info.pass;             
            }
        }
        public void PlayDie()
        {
            if(_coroutine!=null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
            }
            _coroutine = Tick.StartCoroutineInvoke(DieCoroutine());
        }
        public void PlaySetCur()
        {
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
            }
            _coroutine = Tick.StartCoroutineInvoke(SetCurCoroutine());
        }
        public IEnumerator SetCurCoroutine()
        {

            // Waits monsterDieStep times animIndex before marking the entry current. For example,
            // a step of 0.5 with animIndex 2 waits 1 second.
            float waitTime= NewMysteryAppendPanel.monsterDieStep * _info.animIndex;
            yield return new WaitForSeconds(waitTime);
            curFlag.SetActive(true);
            checkBtn.SetActive(true);
            SetState(NewMysteryAppendLevelState.Cur);
        }
        /// <summary>
        /// After the same staggered delay, the model is grayed, the die effect is shown, and the
        /// entry is shown as current for one more step before switching to passed. In total it
        /// takes animIndex plus one steps; for example, animIndex 2 finishes after 3 steps.
        /// </summary>
        public IEnumerator DieCoroutine()
        {
            float waitTime= NewMysteryAppendPanel.monsterDieStep * _info.animIndex;
            yield return new WaitForSeconds(waitTime);
            modelView.isSetGray = true;
            dieEffect.gameObject.SetActive(true);
            curFlag.SetActive(true);
            checkBtn.SetActive(true);
            SetState(NewMysteryAppendLevelState.Cur);
            yield return new WaitForSeconds(NewMysteryAppendPanel.monsterDieStep);
            curFlag.SetActive(false);
            checkBtn.SetActive(false);
            SetState(NewMysteryAppendLevelState.Pass);
        }
        public void PlaySpawn()
        {
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
            }
            _coroutine = Tick.StartCoroutineInvoke(SpawnCoroutine());
        }
        public IEnumerator SpawnCoroutine()
        {
            // The current flag is set at once. Everything else waits monsterSpawnStep times
            // animIndex plus desLabelEffectTime, so the entry with animIndex 0 waits only
            // desLabelEffectTime.
            curFlag.SetActive(_info.cur);
            float waitTime =NewMysteryAppendPanel.monsterSpawnStep * _info.animIndex+ NewMysteryAppendPanel.desLabelEffectTime;
            yield return new WaitForSeconds(waitTime);
            // The gray flag is cleared before the model is rebuilt, so a respawned entry never
            // keeps a gray look from an earlier die animation.
            modelView.isSetGray = false;
            _waveLabel.text = string.Format(LangDefined.GetText("第{0}波"), HotTextUtil.NumToChinese((_info.index + 1).ToString()));

            Arrow2.SetActive(_info.pass && !_info.lastLevel);
            Arrow1.SetActive(!_info.pass && !_info.lastLevel);
            checkBtn.SetActive(_info.cur);
            passFlag.SetActive(_info.pass);
            NewMysteryAppendDefintion def = NewMysteryAppendDefined.GetInstance().GetDef(_info.id);
            uint levelId = def.levelId[_info.index];
            uint sectionId = def.sectionId;
            MonsterDefinition bossDef = GetBoss(DuplicateDefined.GetInstance().GetLevelDefinition(sectionId, levelId));
            modelView.InitNew(bossDef.unitId, bossDef.rank, 70, null, null, "idle");
            spawnEffect.gameObject.SetActive(true);

   
            if (_info.cur)
            {
                SetState(NewMysteryAppendLevelState.Cur);
            }
            else if (_info.pass)
            {
                SetState(NewMysteryAppendLevelState.Pass);
            }
            else
            {
                SetState(NewMysteryAppendLevelState.Nomarl);
            }
        }

        /// <summary>
        /// Scans the waves in order and the spawners inside each one, returning the first non-null
        /// monsterDef it finds. It returns null when the level or its lists are null or no spawner
        /// has a monster.
        /// </summary>
        public static MonsterDefinition GetBoss(LevelDefinition levelDef)
        {
            if (levelDef != null && levelDef.waveList != null)
            {
                for (int i = 0; i < levelDef.waveList.Length; i++)
                {
                    WaveDefinition wave = levelDef.waveList[i];
                    if(wave!=null && wave.spawnerList!=null)
                    {
                        for(int j=0;j<wave.spawnerList.Length;j++)
                        {
                            UnitSpawnerDefinition spawner = wave.spawnerList[j];
                            if(spawner!=null && spawner.monsterDef!=null)
                            {
                                return spawner.monsterDef;
                            }
                        }
                    }
                }
            }
            return null;
        }
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Stopping the coroutine here keeps delayed steps from running on a disabled or
            // recycled item.
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
            }
            UIEventListener.Get(checkBtn).onClick -= OnClickCheckEnemey;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(checkBtn).onClick += OnClickCheckEnemey;
        }

        private void OnClickCheckEnemey(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.NewMysteryEnemyPanel);
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void Start()
        {
        }
    }
}
