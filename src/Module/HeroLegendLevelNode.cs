/*
 * A map node that keeps its definition and dupId and reports clicks. It subscribes to the
 * UIEventListener click only while enabled, so a disabled node reports nothing and re-enabling
 * never adds a second handler. A click passes parm, which Init sets from def.dupId, so a node
 * clicked before Init reports 0.
 */
using System;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 英雄试炼地图上的一个关卡节点：parm holds the node's dupId, which a click hands to
    /// clickCallback; HeroLegendPanel finds a node's predecessors by it.
    /// </summary>
    public class HeroLegendLevelNode : IGameHotFixItemInterface
    {
        public event Action<uint> clickCallback;
        public uint parm;
        public HeroLegendLevelNodeDefintion _def;

        public override void Awake()
        {
        }

        public void Init(HeroLegendLevelNodeDefintion def)
        {
            _def = def;
            parm = def.dupId;
        }

        public void SetPanelOrder(int order)
        {
            UIUtil.UpdatePanelOrder(transform, order);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClickNode;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClickNode;
        }

        private void OnClickNode(GameObject go)
        {
            // With no subscriber, the null-conditional call makes the click a no-op.
            clickCallback?.Invoke(parm);
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
