using Qingame.Sproto;
using Dalnoro.Defined;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Activity;

namespace Dalnoro.App.Activity
{
    /// <summary>
    /// 决战密室  活动数据类
    /// </summary>
    public class ActivityTreasuryInfo
    {
        /// <summary>
        /// 活动信息
        /// </summary>
        public ActivityInfo info;
        /// <summary>
        /// 已激活过礼包
        /// </summary>
        public List<uint> gotIds;
        /// <summary>
        /// 用于临时存储的哈希表
        /// </summary>
        public Hashtable hashtable = new Hashtable();
    }
}
