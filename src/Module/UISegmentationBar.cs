/*
 * Maps a value onto a progress bar split into equal segments, one per node, so reaching each node
 * fills the same share of the bar however far apart the node values are. SetNode must be called
 * before SetValue.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    /// <summary>
    /// 进度条分段
    /// </summary>
    public class UISegmentationBar
    {
        private UIProgressBar _bar;
        private List<long> _nodeList;
        private long _max;

        public UISegmentationBar(UIProgressBar bar)
        {
            _bar = bar;
        }

        /// <summary>
        /// 设置进度是所需要的值
        /// </summary>
        /// <param name="nodeList">元素位置数值（递增）</param>
        public void SetNode(List<long> nodeList)
        {
            _nodeList = nodeList;
            _max = _nodeList[_nodeList.Count - 1];
        }

        public void SetValue(long step)
        {
            // index ends as the first node the step has not reached; if it stays at Count, every
            // node is reached and the bar is full.
            int index = _nodeList.Count;
            for (int i = 0; i < _nodeList.Count; i++)
            {
                if (step < _nodeList[i])
                {
                    index = i;
                    break;
                }
            }

            if (index >= _nodeList.Count)
            {
                _bar.value = 1f;
                return;
            }

            long start = 0;
            long end = 0;
            if (index > 0)
            {
                start = _nodeList[index - 1];
            }
            end = _nodeList[index];
            // Whole segments completed plus the fraction of the current one. With nodes 10, 30,
            // 100 and step 20, index is 1, start 10 and end 30, so the value is 1/3 + (10/20)/3 =
            // 0.5. A step below the first node is measured from 0.
            _bar.value = ((float)index / _nodeList.Count) + ((step - start) / ((float)end - start) / _nodeList.Count);
        }
    }
}
