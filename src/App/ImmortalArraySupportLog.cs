/*
 * Records one support action: the camp it went to, which of the four tier indexes was used, and
 * when.
 */
using Qingame;
using Qingame.Sproto;
using System;
using UnityEngine;
using Dalnoro.App;

namespace Dalnoro.App
{
    public class ImmortalArraySupportLog
    {
        /// <summary>
        /// ImmortalArrayCamp
        /// </summary>
        public int camp;
        /// <summary>
        /// 鼓舞档位索引
        /// 0, 1, 2, 3
        /// </summary>
        public int supportGear;
        public DateTime time;
    }
}
