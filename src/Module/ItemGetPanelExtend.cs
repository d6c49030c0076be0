/*
 * Keeps at most two instances of a reward effect and moves them between item holders. AddEffect
 * creates instances from ItemGetItemEffect under this object until two exist, then reuses the
 * older one. The instance most recently placed always sits at index 0. RemoveEffect brings a
 * holder's effect back under this object and hides it. Init hides every instance.
 */
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 展示奖励面板-扩展脚本
    /// </summary>
    public class ItemGetPanelExtend : IGameHotFixItemInterface
    {
        /// <summary>
        /// Must be set to a prefab before AddEffect is called; NGUITools.AddChild makes a copy of
        /// it.
        /// </summary>
        public GameObject ItemGetItemEffect;

        public List<GameObject> effectList = new List<GameObject>(); // 粒子效果列表

        public override void Awake()
        {

        }

        /// <summary>
        /// 面板初始化
        /// </summary>
        public void Init() {
            for (int i = 0; i < effectList.Count; i++)
            {
                effectList[i].gameObject.SetActive(false);
            }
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

        /// <summary>
        /// 添加特效
        /// </summary>
        public void AddEffect(GameObject effectCommon) 
        {
            GameObject effect = null;
            if (effectList.Count < 2)
            {
                //实例化物品渲染效果图
                effect = NGUITools.AddChild(gameObject, ItemGetItemEffect);
                // With an empty list, Insert(0) and Add give the same result, so the newest
                // instance always ends up at index 0.
                if (effectList.Count > 0)
                {
                    effectList.Insert(0, effect);
                }
                else
                {
                    effectList.Add(effect);
                }
            }
            else 
            {
                // Example: list [B, A] and a third call. Index 1 picks A, which moves to the front
                // as [A, B] and leaves its old holder for the new one.
                int index = effectList.Count - 1;
                effect = effectList[index];
                effectList.RemoveAt(index);
                effectList.Insert(0, effect);
            }

            if (effect != null) 
            {
                effect.SetActive(true);
                // The effect becomes a child of effectCommon and takes on its layer.
                TransformUtil.SetParentAndLayer(effectCommon, effect);
            }
        }

        /// <summary>
        /// 删除特效
        /// </summary>
        public void RemoveEffect(GameObject effectCommon) 
        {
            // Assumes the effect is effectCommon's first child. A holder with no children is left
            // alone.
            if (effectCommon.transform.childCount > 0)
            {
                Transform trans = effectCommon.transform.GetChild(0);
                TransformUtil.SetParentAndLayer(gameObject, trans.gameObject);
                trans.gameObject.SetActive(false);
            }
        }
    }
}
