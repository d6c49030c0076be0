/*
 * Runs grid-based scratch logic on a card of 5 by 4 cells. A child GuaGuaLeTestGuaGua reports
 * touched cells through GuaCallBack. OnClickGua then marks cells as scratched, mirrors them into
 * that child's IsPointGua grid, shows the effect object and fires OnGuaFinsh on the first touch
 * after Awake or Clear. CalcNotGuaNum marks each cell within two steps of the touch and may pick
 * one random cell far from it. IntPair is the small integer pair used here for grid points and
 * offsets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// Integer pair with component-wise addition, used for cell coordinates and offsets.
    /// </summary>
    public struct IntPair
    {
        public int x;
        public int y;
        public IntPair(int ix, int iy)
        {
            x = ix;
            y = iy;
        }

        public static IntPair operator +(IntPair a, IntPair b)
        {
            return new IntPair(a.x + b.x, a.y + b.y);
        }
    }
    
    public class GuaGuaLeTestGroup : IGameHotFixWidgetInterface
    {

        /// <summary>
        /// The grid is 5 cells across and 4 down; IsPointGua is sized from it in Awake.
        /// </summary>
        Vector2Int GuaSizeInGrid = new Vector2Int(5, 4);

        public Vector2 touchPos;

        /// <summary>
        /// Scratched flags indexed as [x, y].
        /// </summary>
        public bool[,] IsPointGua;

        /// <summary>
        /// Percent used in the random-pick chance. 30 / 100 divided by GuaGuaFrameCount squared,
        /// which is 4, gives 0.075.
        /// </summary>
        public int GuaPercentage = 30;

        /// <summary>
        /// Half-width, in cells, of the square marked around a touch; 2 gives a square of 5 by 5.
        /// </summary>
        public int GuaGuaFrameCount = 2;

        public Action OnGuaFinsh;

        /// <summary>
        /// Holds the single child created in Awake; CalcNotGuaNum writes only to index 0.
        /// </summary>
        private ListCache<GuaGuaLeTestGuaGua> _guaguaLeTestCell;

        private GameObject guaGameObjectStart;
        private GameObject effectAnimator;

        /// <summary>
        /// Set on the first accepted touch and cleared only by Awake and Clear; while it is true,
        /// OnClickGua returns at once.
        /// </summary>
        public bool play;
        public override void Awake()
        {
            guaGameObjectStart = transform.Find("GuaSprite").gameObject;
            effectAnimator = transform.Find("Effect").gameObject;
            HotfixItem item = NGUITools.AddChild(guaGameObjectStart,"GuaGuaLeImg").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(GuaGuaLeTestGuaGua).Name);
            var guaGua = item.panel as GuaGuaLeTestGuaGua;
            guaGua.GuaCallBack = OnClickGua;
            IsPointGua = new bool[GuaSizeInGrid.x, GuaSizeInGrid.y];
            _guaguaLeTestCell = new ListCache<GuaGuaLeTestGuaGua>(null);
            _guaguaLeTestCell.Add(guaGua);
            play = false;
        }
        /// <summary>
        /// Clears this grid and asks each cached child to clear itself, then shows the scratch
        /// sprite again.
        /// </summary>
        public void Clear()
        {
            play = false;
            for (int i = 0; i < GuaSizeInGrid.x; i++)
            {
                for (int j = 0; j < GuaSizeInGrid.y; j++)
                {
                    IsPointGua[i, j] = false;
                }
            }
            for (int i = 0; i < _guaguaLeTestCell.Count; i++)
            {
                _guaguaLeTestCell[i].Clear();
            }

            ResetAnimatorToStart();
        }
        void ResetAnimatorToStart()
        {
            guaGameObjectStart.SetActive(true);
            effectAnimator.SetActive(false);
        }
        void StartPlayEffect()
        {
            effectAnimator.SetActive(true);
            guaGameObjectStart.SetActive(false);
        }

        IEnumerator Play01PauseCoroutine()
        {
            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// The touched cell is marked before CalcNotGuaNum runs, so the touch itself never counts
        /// as unscratched; the child grid receives the cell that CalcNotGuaNum reports.
        /// </summary>
        void OnClickGua(GuaGuaLeTestGuaGua guaGuaLeTestGuaGua,IntPair point)
        {
            if (play) return;
            Vector2Int point2 = new Vector2Int(point.x, point.y);
            IntPair currentGuaPoint;
            IsPointGua[point.x, point.y] = true;
            int count = CalcNotGuaNum(point2, out currentGuaPoint);
            guaGuaLeTestGuaGua.IsPointGua[currentGuaPoint.x, currentGuaPoint.y] = true;
            // When no far unscratched cells remain, the widget is hidden, and the effect and
            // callback below still run.
            if (count == 0)
            {
                if (play)
                {
                    return;
                }

                UIManager.HideWidget(this);
            }

            // Setting play to false and then testing it makes this block run for every touch that
            // passes the early return.
            play = false;
            if (!play)
            {
                play = true;
                StartPlayEffect();
                if (OnGuaFinsh != null)
                {
                    OnGuaFinsh();
                }
                StartCoroutine(Play01PauseCoroutine());
            }

            
        }

       /// <summary>
       /// Counts unscratched cells whose squared distance from the touch exceeds (min(5, 4) ×
       /// 0.35)², which is 1.96, and so excludes the touch and its four direct neighbours. It
       /// returns that count after marking and outputs either the touched cell or a randomly picked
       /// far cell.
       /// </summary>
       int CalcNotGuaNum(Vector2Int gg_point, out IntPair currentGuaPoint)
        {
            int num = 0;
            for (int i = 0; i < GuaSizeInGrid.x; i++)
            {
                for (int j = 0; j < GuaSizeInGrid.y; j++)
                {
                    if(IsPointGua[i,j]) continue;
                    float x = GuaSizeInGrid.x;
                    float y = GuaSizeInGrid.y;
                    if ((Mathf.Pow(i - gg_point.x, 2f) + Mathf.Pow((j - gg_point.y),2f) > Mathf.Pow(Mathf.Min(x,y) * 0.35f, 2f))
                    && (!IsPointGua[i, j]))
                    {
                        num++;
                    }
                }
            }

            float rnd = UnityEngine.Random.Range(0f, 1f);
            
            // With probability 0.075, a far unscratched cell is searched for by counting tmp down
            // over such cells in x-major order.
            float percentage = ((float) GuaPercentage / (float) 100) / (GuaGuaFrameCount * GuaGuaFrameCount);
            
            // The cell index is x + 5 × y; for example, (2,3) gives 17, and the decode below turns
            // 17 back into (17 % 5, 17 / 5) = (2,3).
            int cur_mask_id = GuaSizeInGrid.x * gg_point.y + gg_point.x;
            if (percentage > rnd)
            {
                int tmp = UnityEngine.Random.Range(0, num);
                for (int j = 0; j < GuaSizeInGrid.x; j++)
                {
                    
                    for (int k = 0; k < GuaSizeInGrid.y; k++)
                    {
                        
                        if (!IsPointGua[j, k] && Mathf.Pow(j - gg_point.x, 2f) + Mathf.Pow((k - gg_point.y),2f) > Mathf.Pow(Mathf.Min(GuaSizeInGrid.x,GuaSizeInGrid.y) * 0.35f, 2f))
                        {
                            if (tmp == 0)
                            {
                                cur_mask_id = j + (k * GuaSizeInGrid.x);
                                break;
                            }

                            tmp--;
                        }
                    }
                }
            }
            
            currentGuaPoint = new IntPair(cur_mask_id % GuaSizeInGrid.x, cur_mask_id / GuaSizeInGrid.x);
            bool changed = false;
            // Marks each in-range cell of the 5-by-5 square around the touch in both this grid and
            // the child's; for example, a touch at (0,0) marks x 0 to 2 and y 0 to 2.
            for (int dx = -GuaGuaFrameCount;dx <= GuaGuaFrameCount; dx ++)
            {
                for (int dy = -GuaGuaFrameCount;dy <= GuaGuaFrameCount; dy ++)
                {
                    IntPair newPoint = new IntPair(gg_point.x + dx, gg_point.y + dy);
                    
                    if (IsValidPoint(newPoint))
                    {
                        if (!IsPointGua[newPoint.x,newPoint.y])
                        {
                            IsPointGua[newPoint.x,newPoint.y] = true;
                            changed = true;
                            _guaguaLeTestCell[0].IsPointGua[newPoint.x, newPoint.y] = true;
                        }
                    }
                }
            }

            // The far cells are recounted only when marking changed something; otherwise the count
            // taken before marking is returned.
            if (changed)
            {
                num = 0;
                for (int i = 0; i < GuaSizeInGrid.x; i++)
                {
                    for (int j = 0; j < GuaSizeInGrid.y; j++)
                    {
                        if (!IsPointGua[i, j] && Mathf.Pow(i - gg_point.x, 2f) + Mathf.Pow((j - gg_point.y),2f) > Mathf.Pow(Mathf.Min(GuaSizeInGrid.x,GuaSizeInGrid.y) * 0.35f, 2f))
                        {
                            num++;
                        }
                    }
                }
            }

            return num;
        }

        // ReSharper disable once InconsistentNaming
        bool IsValidPoint(IntPair pt)
        {
            // Bounds check against the 5 by 4 grid, so marking near the edges skips offsets
            // outside it.
            return (pt.x >= 0 && pt.x < GuaSizeInGrid.x) && (pt.y >= 0 && pt.y < GuaSizeInGrid.y);
        }
    }
}
