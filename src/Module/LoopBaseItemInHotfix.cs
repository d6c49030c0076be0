/*
 * Generic base for items in a looping list that hold one data value of type T, a data index and an
 * optional widget. Init stores the value, and subclasses override RefreshUI, selection and tween
 * hooks, which do nothing here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class LoopBaseItemInHotfix<T> : IGameHotFixItemInterface
    {
        //事件
        public Action<LoopBaseItemInHotfix<T>> OnItemBack;
        public Dictionary<string, object> loopBaseDictHot;
        /// <summary>
        /// The index starts at -1 and is hidden from the Unity inspector.
        /// </summary>
        [HideInInspector]
        public int dataIndex = -1;
        public UIWidget uIWidget;
        public bool itemVisible
        {
            get
            {
                // The value is false when no widget is assigned, not an error.
                return uIWidget != null && uIWidget.isVisible;
            }
        }
        //数据描述
        public T Info;

        //各种方法
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="info"></param>
        public virtual void Init(T info)
        {
            // Only stores the value; the UI is not redrawn until RefreshUI is called.
            Info = info;
        }

        /// <summary>
        /// 刷新UI
        /// </summary>
        public virtual void RefreshUI()
        {
        }

        /// <summary>
        /// 选择状态改变
        /// </summary>
        // 选中状态改动自动执行
        public virtual void OnItemSelected(bool flag)
        {
        }
        /// <summary>
        /// 重置时很多出场级
        /// </summary>
        public virtual void PlayStartTween(float delay, float time)
        {

        }

        #region 生命周期
        public override void Awake()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
        #endregion
    }
}
