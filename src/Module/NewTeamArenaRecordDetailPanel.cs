/*
 * Opens the detail view of one team arena record. Awake makes every child of the record grid host
 * a NewTeamArenaRecordDetailItem, and Init gives the first items, one per video id in the record,
 * that record and their index.
 */
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Arena;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System.Collections.Generic;

namespace Dalnoro.Module
{
    public class NewTeamArenaRecordDetailPanel : IGameHotFixPanelInterface
    {
        private NewTeamArenaRecordInfo recordInfo;

        private List<NewTeamArenaRecordDetailItem> list = new List<NewTeamArenaRecordDetailItem>();

        public override void Awake()
        {
            var grid = transform.Find("RecordSV/Grid");
            for (int i = 0; i < grid.childCount; i++)
            {
                list.Add(grid.GetChild(i).AddComponent<HotfixItem>().InitWithHotfixName(nameof(NewTeamArenaRecordDetailItem)).panel as NewTeamArenaRecordDetailItem);
            }

            maskClickClose = false;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            recordInfo = obj as NewTeamArenaRecordInfo;
            // The item at position i shows the video at VideoId[i]; items past the number of video
            // ids are not initialised here and keep what they last showed.
            for (int i = 0; i < recordInfo.VideoId.Length; i++)
            {
                list[i].Init(recordInfo, i);
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnEnable()
        {

        }

        public override void OnDisable()
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
