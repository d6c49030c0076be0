// Stand-in for the client's UI component ArenaRecordItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (drawing; src's patches call the original and read nothing it sets).
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.Arena
{
    public class ArenaRecordItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        public ArenaRecordInfo Info;

        private GameObject _fightBackBtn;

        private PlayerHeadIcon _playerHeadIcon;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _fightBackBtn = transform.Find("fightBackBtn").gameObject;
            _playerHeadIcon = transform.Find("playerHeadIcon").GetComponent<PlayerHeadIcon>();
        }
    }
}
