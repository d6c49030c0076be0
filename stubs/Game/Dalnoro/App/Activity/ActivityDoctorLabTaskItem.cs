// Stand-in for the client's UI component ActivityDoctorLabTaskItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (drawing: the task's labels and buttons; src's patch reads only the labels Awake found, after it).
using System;
using System.Collections.Generic;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityDoctorLabTaskItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        public ActivityDoctorLabTaskItemInfo Info;

        private UILabel _desLabel;

        private UILabel _numLabel;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _desLabel = transform.Find("desLabel").GetComponent<UILabel>();
            _numLabel = transform.Find("numLabel").GetComponent<UILabel>();
        }
    }
}
