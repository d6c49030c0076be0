/*
 * Runs one round of a whack-a-mole minigame on a per-frame tick. Init builds the cells and a
 * weight table from the rule's animal list, and Start resets state and registers OnFrame with
 * Tick. Each frame then advances the clock, spawns animals, expires ones that stayed too long,
 * closes timed-out combos and switches time stage. OnHit scores a visible cell and drives the
 * combo counters, while _targetNumList decides how many copies of the first listed animal each
 * spawn wave must hold. Results leave through the Action callbacks, with cell indices passed as a
 * List<int> boxed in object.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    /// <summary>
    /// 打地鼠处理器
    /// </summary>
    public class WhacAMoleGameHandler
    {
        public WhacAMoleDefinition rule { get; private set; }
        public WhacAMoleTimeStageData timeStage { get; private set; }
        public bool isSpecialEvent { get; private set; }
        public bool isSpecialAppear { get; private set; }
        public bool isHitSpecial { get; private set; }

        public int curComboCount { get; private set; }
        public int maxComboCount { get; private set; }
        public float comboStartTime { get; private set; }

        public float time { get; private set; }
        public int score { get; private set; }

        /// <summary>
        /// Adds a bonus to the raw score from the combo tier reached by maxComboCount, truncated to
        /// int. With score 150 and an addtion of 0.2 the bonus is 30 and the result is 180. When no
        /// tier matches, the raw score is returned.
        /// </summary>
        public int finalScore
        {
            get
            {
                var comboData = rule.GetComboDataByCount(maxComboCount);
                var addition = 0;
                if (comboData != null)
                {
                    addition = (int)((float)score * comboData.addtion);
                }
                return (score + addition);
            }
        }

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Round time of the last spawn wave that showed at least one animal. 0 means no wave yet,
        /// which forces a spawn on the next frame.
        /// </summary>
        private float _lastRefreshTime = 0;
        /// <summary>
        /// Id of the first entry in rule.animals. It is kept out of the weighted draw and is placed
        /// only through the per-wave target counts.
        /// </summary>
        private int _targetId = 0;

        /// <summary>
        /// Whole second after which the special animal may appear once. It is int.MaxValue when the
        /// round has no special event.
        /// </summary>
        private int _specialAppearTime = -1;

        /// <summary>
        /// Running totals of the weights of every animal after the first, paired by index with
        /// _animalsIds.
        /// </summary>
        private List<int> _animalsWeights = new List<int>();
        private List<int> _animalsIds = new List<int>();

        /// <summary>
        /// For the current time stage, how many target animals each remaining spawn wave must
        /// include. CalAppear consumes it from the front.
        /// </summary>
        private List<int> _targetNumList = new List<int>();
        private List<WhacAmoleCell> _cells = new List<WhacAmoleCell>();

        /// <summary>
        /// 游戏结束
        /// </summary>
        public Action OnEndAction;

        /// <summary>
        /// 地鼠出现
        /// </summary>
        public Action<object> OnAppearAction;
        public Action<object> OnMissAction;

        /// <summary>
        /// 连击开始
        /// </summary>
        public Action OnComboStart;
        /// <summary>
        /// 连击结束
        /// </summary>
        public Action<int> OnComboEnd;

        /// <summary>
        /// Returns null for an index at or past the cell count.
        /// </summary>
        public WhacAmoleCell GetCell(int index)
        {
            if (index < _cells.Count)
            {
                return _cells[index];
            }

            return null;
        }

        /// <summary>
        /// Must run before Start, since Reset and every frame read rule and the cell list.
        /// </summary>
        public void Init(WhacAMoleDefinition data, bool isSpecial)
        {
            rule = data;
            _cells.Clear();
            for (int i = 0; i < rule.cellCount; i++)
            {
                var temp = new WhacAmoleCell();
                temp.Init();
                _cells.Add(temp);
            }

            _animalsWeights.Clear();
            _animalsIds.Clear();
            var animals = rule.animals;
            int animalTotalWeights = 0;
            for (int i = 0; i < animals.Count; i++)
            {
                // Example: animals after the first entry with weights 3 and 5 give totals [3, 8],
                // so a draw of 0..2 picks the first and 3..7 the second.
                if (i > 0)
                {
                    _animalsIds.Add(animals[i].id);
                    animalTotalWeights += animals[i].weight;
                    _animalsWeights.Add(animalTotalWeights);
                }
                else
                {
                    _targetId = animals[i].id;
                }
            }

            Reset(isSpecial);
        }

        public void Reset(bool isSpecial)
        {
            time = 0;
            score = 0;
            isPlaying = false;
            isSpecialAppear = false;
            isHitSpecial = false;
            _lastRefreshTime = 0;
            comboStartTime = 0;
            curComboCount = 0;
            maxComboCount = 0;
            isSpecialEvent = isSpecial;

            // Drops any tick registration left from a running round before the state is cleared.
            Tick.RemoveFrameInvoke(OnFrame);

            // Unity's integer Range excludes its upper bound, so the special time is a whole
            // second from 2 to rule.time - 6. Without the event, int.MaxValue keeps the check in
            // CalAppear from ever passing.
            _specialAppearTime = isSpecialEvent ? UnityEngine.Random.Range(2, rule.time - 5) : int.MaxValue;

            for (int i = 0; i < _cells.Count; i++)
            {
                _cells[i].Init();
            }
        }

        public void Start()
        {
            // Reuses the special-event flag from Init or the last Reset, so a new round keeps the
            // same mode and rerolls its special time.
            Reset(isSpecialEvent);
            isPlaying = true;
            // Stage and target plan must be set before the first frame, because CalAppear and
            // CalMiss read timeStage.
            timeStage = rule.GetTimeStageByTime(time);
            CalTargetAnimalRate();
            Tick.AddFrameInvoke(OnFrame);
        }

        public void End()
        {
            isPlaying = false;
            Tick.RemoveFrameInvoke(OnFrame);
            DispatchGameEnd();
        }

        private void OnFrame()
        {
            time += UnityEngine.Time.deltaTime;
            if (time > rule.time)
            {
                // A combo still running at time-out is folded into maxComboCount so finalScore
                // counts it. No OnComboEnd is raised here.
                if (comboStartTime > 0)
                {
                    maxComboCount = maxComboCount > curComboCount ? maxComboCount : curComboCount;
                }

                End();
                return;
            }

            // Spawning runs before expiry, so animals spawned this frame also get this frame's
            // delta added to their stay time.
            CalAppear();
            CalMiss(UnityEngine.Time.deltaTime);
            CalComboEnd();

            // The stage lookup runs only once the current stage's timeMax is passed. A new target
            // plan is built only when a different stage object comes back.
            if (time > timeStage.timeMax && rule.GetTimeStageByTime(time) != timeStage)
            {
                timeStage = rule.GetTimeStageByTime(time);
                CalTargetAnimalRate();
            }
        }

        private void CalTargetAnimalRate()
        {
            if (timeStage != null)
            {
                List<int> indexList = new List<int>();
                _targetNumList.Clear();
                // Number of spawn waves in the stage. A stage from 10 to 20 seconds with interval
                // 2 gives 5 waves, each starting at 0 target animals.
                int count = (int)((timeStage.timeMax - timeStage.time) / timeStage.interval);
                for (int i = 0; i < count; i++)
                {
                    _targetNumList.Add(0);
                    indexList.Add(i);
                }

                // Spreads targetNum target animals over the waves at random, and drops a wave from
                // the draw once it holds appearMax. This relies on targetNum not exceeding count ×
                // appearMax.
                for (int i = 0; i < timeStage.targetNum; i++)
                {
                    int tempIndex = UnityEngine.Random.Range(0, indexList.Count);
                    int v = indexList[tempIndex];
                    _targetNumList[v] += 1;
                    if (_targetNumList[v] >= timeStage.appearMax)
                    {
                        indexList.RemoveAt(tempIndex);
                    }
                }
            }
        }

        public bool OnHit(int index)
        {
            if (index < 0 || index >= _cells.Count)
            {
                return false;
            }

            if (_cells[index].isAppear)
            {
                HitCell(_cells[index]);
                return true;
            }

            return false;
        }

        private void HitCell(WhacAmoleCell cell)
        {
            if (!cell.isAppear)
            {
                return;
            }

            // The cell is hidden before scoring, so the same animal cannot be scored twice.
            cell.Miss();
            int point = 0;
            // The special animal's points come from the rule itself rather than the animal table.
            // An id found in neither scores 0.
            if (cell.animal == rule.specialId)
            {
                point = rule.specialPoint;
                isHitSpecial = true;
            }
            else
            {
                var data = rule.GetAnimalById(cell.animal);
                if (data != null)
                {
                    point = data.point;
                }
            }

            score += point;
            // Negative points can lower the score but never below 0.
            score = score > 0 ? score : 0;

            // Any non-negative hit, including one worth 0, extends the streak. Before a combo
            // starts the streak counts toward comboTrigger, and it restarts at 1 when the combo
            // begins. For example, with comboTrigger 3 the third clean hit starts a combo of 1.
            if (point >= 0)
            {
                curComboCount++;
                if (comboStartTime <= 0)
                {
                    if (curComboCount >= rule.comboTrigger)
                    {
                        comboStartTime = time;
                        curComboCount = 1;
                        DispatchComboStart();
                    }
                }
            }
            else
            {
                // A negative hit ends a running combo at once and keeps the best count. Before a
                // combo starts, a negative hit leaves the streak count as it is.
                if (comboStartTime > 0)
                {
                    maxComboCount = maxComboCount > curComboCount ? maxComboCount : curComboCount;
                    DispatchComboEnd(curComboCount);
                    comboStartTime = 0;
                    curComboCount = 0;
                }
            }
        }

        private void CalMiss(float detalTime)
        {
            // Adds the frame delta to each visible cell and hides those whose stay reaches the
            // stage limit: specialStay for the special animal and stay for the rest. All expired
            // indices are reported in one callback.
            List<int> missList = new List<int>();
            for (int i = 0; i < _cells.Count; i++)
            {
                var cell = _cells[i];
                if (cell.isAppear)
                {
                    cell.AddStayTime(detalTime);
                    bool miss = false;
                    if (cell.animal == rule.specialId)
                    {
                        miss = cell.stayTime >= timeStage.specialStay;
                    }
                    else if (cell.stayTime >= timeStage.stay)
                    {
                        miss = true;
                    }

                    if (miss)
                    {
                        cell.Miss();
                        missList.Add(i);
                    }
                }
            }

            if (missList.Count > 0)
            {
                DispatchMiss(missList);
            }
        }

        private void CalAppear()
        {
            // A wave spawns when none has spawned yet, or when more than interval seconds have
            // passed since the last wave that showed animals. A wave that shows nothing leaves the
            // timer unchanged, so the next frame tries again.
            if (_lastRefreshTime <= 0 || (time - _lastRefreshTime) > timeStage.interval)
            {
                // 出现的动物
                List<int> appearCells = new List<int>();

                // 可以出现的位置
                List<int> canAppearCells = new List<int>();

                for (int i = 0; i < _cells.Count; i++)
                {
                    if (!_cells[i].isAppear)
                    {
                        canAppearCells.Add(i);
                    }
                }

                int targetNum = 0;
                int appearNum = 0;
                // While the stage plan lasts, a wave's size is drawn from its planned target count
                // up to appearMax - 1. Once the plan runs out, the range is appearMin to appearMax
                // - 1 with no forced targets.
                if (_targetNumList.Count > 0)
                {
                    targetNum = _targetNumList[0];
                    appearNum = UnityEngine.Random.Range(_targetNumList[0], timeStage.appearMax);
                    _targetNumList.RemoveAt(0);
                }
                else
                {
                    targetNum = 0;
                    appearNum = UnityEngine.Random.Range(timeStage.appearMin, timeStage.appearMax);
                }
                
                // Caps the wave at one less than the free cells whenever it would fill them all,
                // so 4 requested with 4 free becomes 3.
                appearNum = appearNum < canAppearCells.Count ? appearNum : canAppearCells.Count - 1;

                // The special animal appears at most once per round, on the first wave after its
                // time, and it takes one slot from the wave's count.
                if (isSpecialEvent && !isSpecialAppear && time > _specialAppearTime)
                {
                    int appearIndex = UnityEngine.Random.Range(0, canAppearCells.Count);
                    appearIndex = canAppearCells[appearIndex];
                    _cells[appearIndex].Appear(rule.specialId);
                    appearCells.Add(appearIndex);
                    isSpecialAppear = true;
                    canAppearCells.Remove(appearIndex);
                    appearNum--;
                }

                // Draws 0..max-1 and takes the first running total that is greater than
                // the draw.
                int max = _animalsWeights[_animalsWeights.Count - 1];
                for (int i = 0; i < appearNum; i++)
                {
                    int selectAnimal = 0;
                    // The first targetNum slots of the wave get the target animal; the rest are
                    // drawn by weight.
                    if (i < targetNum)
                    {
                        selectAnimal = _targetId;
                    }
                    else
                    {
                        int randomWeight = UnityEngine.Random.Range(0, max);
                        for (int j = 0; j < _animalsWeights.Count; j++)
                        {
                            if (_animalsWeights[j] > randomWeight)
                            {
                                selectAnimal = _animalsIds[j];
                                break;
                            }
                        }
                    }
                    // Each slot takes a random free cell and removes it from the pool, so no cell
                    // is filled twice in a wave.
                    int appearIndex = UnityEngine.Random.Range(0, canAppearCells.Count);
                    appearIndex = canAppearCells[appearIndex];
                    canAppearCells.Remove(appearIndex);
                    _cells[appearIndex].Appear(selectAnimal);
                    appearCells.Add(appearIndex);
                }

                if (appearCells.Count > 0)
                {
                    _lastRefreshTime = time;
                    DispatchAppear(appearCells);
                }
            }
        }

        private void CalComboEnd()
        {
            if (comboStartTime > 0)
            {
                // A combo lasts comboTime seconds from its start, however many hits it gets. After
                // that the best count is kept and the streak restarts from 0.
                if (time - comboStartTime > rule.comboTime)
                {
                    maxComboCount = maxComboCount > curComboCount ? maxComboCount : curComboCount;
                    DispatchComboEnd(curComboCount);
                    comboStartTime = 0;
                    curComboCount = 0;
                }
            }
        }

        private void DispatchAppear(List<int> appearList)
        {
            if (OnAppearAction != null)
            {
                OnAppearAction(appearList);
            }
        }

        private void DispatchMiss(List<int> missList)
        {
            if (OnMissAction != null)
            {
                OnMissAction(missList);
            }
        }

        private void DispatchComboStart()
        {
            if (OnComboStart != null)
            {
                OnComboStart();
            }
        }

        private void DispatchComboEnd(int count)
        {
            if (OnComboEnd != null)
            {
                OnComboEnd(count);
            }
        }

        private void DispatchGameEnd()
        {
            if (OnEndAction != null)
            {
                OnEndAction();
            }
        }
    }
}
