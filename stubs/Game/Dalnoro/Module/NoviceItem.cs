// Stand-in for the client's UI component NoviceItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (src's patch replaces it whole); ReplaceOldFunction (the original RefreshUI, drawing the day's
// rows; src's patch sets the labels it reads itself).
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using UnityEngine;

namespace Dalnoro.Module
{
    public class NoviceItem : MonoBehaviour
    {
        public virtual void RefreshUI(int day, ActivityInfo info)
        {
        }

        public void ReplaceOldFunction(int p1, ActivityInfo p2)
        {
        }

        private UILabel _anLabel;

        private UILabel _anLabel1;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _anLabel = transform.Find("anLabel").GetComponent<UILabel>();
            _anLabel1 = transform.Find("anLabel1").GetComponent<UILabel>();
        }
    }
}
