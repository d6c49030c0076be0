using System;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 英雄试炼地图上连接两个关卡节点的路：centred between the two nodes, turned along the line
    /// and as wide as the distance; grey while the later node cannot be fought.
    /// </summary>
    public class HeroLegendLevelRoad : IGameHotFixItemInterface
    {
        UIWidget _widget;

        public override void Awake()
        {
            _widget = gameObject.GetComponent<UIWidget>();
        }

        public void Init(Vector3 from, Vector3 to, bool open)
        {
            float dx = to.x - from.x;
            float dy = to.y - from.y;
            transform.localPosition = new Vector3((from.x + to.x) / 2f, (from.y + to.y) / 2f);
            transform.localRotation = Quaternion.Euler(0f, 0f, (float)(Math.Atan2(dy, dx) * 180.0 / Math.PI));
            if (_widget != null)
            {
                _widget.width = (int)Math.Sqrt(dx * dx + dy * dy);
                _widget.SetGray(!open);
            }
        }

        public override void Start()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
