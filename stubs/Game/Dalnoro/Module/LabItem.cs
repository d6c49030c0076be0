// Stand-in for the client's UI component LabItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class LabItem : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
        }

        private UIScrollView _scrollView;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _scrollView = transform.Find("scrollView").GetComponent<UIScrollView>();
        }
    }
}
