// Stand-in for the client's ArenaRecordPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (no src job reaches it: src opens this panel only for the daily brawl, whose records its patch shows itself); OnEnable, OnDisable (the client's own event hooks: src reads nothing they set).
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ArenaRecordPanel : BasePanel
    {
        // The records the panel lists, newest first as given.
        private List<ArenaRecordInfo> _recordList = new List<ArenaRecordInfo>();

        public List<ArenaRecordInfo> recordList
        {
            get { return _recordList; }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        // Lists the given records (one ArenaRecordItem row each).
        public void ShowRecordList(List<ArenaRecordInfo> list)
        {
            _recordList = list != null ? new List<ArenaRecordInfo>(list) : new List<ArenaRecordInfo>();
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }
    }
}
