/*
 * Clips a UITexture's material to the rectangle shared by all soft-clipping NGUI panels on its own
 * object and above it. OnEnable collects those panels and hooks OnRender to the texture's render
 * callback, and OnDisable unhooks it. On each render the panels' world corners are intersected and
 * written to the material's "_ClipRange0" vector. The last written rectangle is cached so the
 * material is set only when the rectangle changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class CuttingUITexture1 : IGameHotFixItemInterface
    {
        const string ClipRange0 = "_ClipRange0";

        UITexture _texture;
        List<UIPanel> _viewList = new List<UIPanel>();

        Vector3 _bottomVector = Vector3.zero;
        Vector3 _topVector = Vector3.zero;

        public override void Awake()
        {
            _texture = gameObject.GetComponent<UITexture>();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (null != _texture)
            {
                _texture.onRender -= OnRender;
            }
        }

        public override void OnEnable()
        {
            // The panel list is gathered only here, so clipping changes on parent panels take
            // effect only after the next enable.
            var viewPorts = transform.GetComponentsInParent<UIPanel>();
            _viewList.Clear();
            for(int i = 0; i < viewPorts.Length; i++)
            {
               if(viewPorts[i].clipping == UIDrawCall.Clipping.SoftClip)
               {
                   _viewList.Add(viewPorts[i]);
               }
            }

            if (null != _texture)
            {
                _texture.onRender += OnRender;
            }
        }
        void OnRender(Material mat)
        {
            // With no soft-clipping panel the material is not touched.
            if(_viewList == null || _viewList.Count == 0)
            {
                return;
            }

            Vector3 topVector = Vector3.zero;
            Vector3 bottomVector = Vector3.zero;

            for (int i = 0; i < _viewList.Count; i++)
            {
                if(i == 0)
                {
                    topVector = _viewList[i].worldCorners[0];
                    bottomVector = _viewList[i].worldCorners[2];
                }
                else
                {
                    Vector2 topVector2 = _viewList[i].worldCorners[0];
                    Vector2 bottomVector2 = _viewList[i].worldCorners[2];

                    // Across panels, corner 0 keeps the largest x and y and corner 2 the smallest.
                    // For example, corners (0,0)-(10,10) and (2,-1)-(8,12) give (2,0)-(8,10).
                    topVector.x = topVector2.x > topVector.x ? topVector2.x : topVector.x;
                    topVector.y = topVector2.y > topVector.y ? topVector2.y : topVector.y;

                    bottomVector.x = bottomVector2.x < bottomVector.x ? bottomVector2.x : bottomVector.x;
                    bottomVector.y = bottomVector2.y < bottomVector.y ? bottomVector2.y : bottomVector.y;
                }
            }

            // Skips SetVector when both stored corners match the newly computed ones.
            if(_bottomVector.Equals(topVector) && _topVector.Equals(bottomVector))
            {
                return;
            }
            // The cache fields take the values crosswise, matching the comparison above.
            _bottomVector = topVector;
            _topVector = bottomVector;

            // The Vector4 layout is (corner-0 x, corner-0 y, corner-2 x, corner-2 y).
            mat.SetVector(ClipRange0, new Vector4(topVector.x, topVector.y, bottomVector.x, bottomVector.y));
        }

        public override void Start()
        {
        }
    }
}
