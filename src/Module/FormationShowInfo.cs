using Sproto;
using System;
using UnityEngine;
using Qingame.Sproto;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Fight;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Property;
using Dalnoro.App.Arena;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Logger;
using Dalnoro.Net;
using Dalnoro.Enums;
using Config = Tab;
using Dalnoro.Utility;
using Dalnoro.App.Friend;
using Dalnoro.App.AccessBox;
using Dalnoro.App.Stage;
using Dalnoro.Dating;
using Dalnoro.App.RedPoint;
using Dalnoro.App.PassRank;
using Dalnoro.App.PassStage;
using Dalnoro.App.Task;
using Dalnoro.App.Hospital;
using Dalnoro.App.Group;
using Dalnoro.App.DataEye;

namespace Dalnoro.Module
{
    /// <summary>
    /// List entry for one game mode; the data id is the key the loop scroll view tracks it by.
    /// </summary>
    public class FormationShowInfo : ILoopItemInfoInHotfix
    {
        public uint _id;        //DataId
        public FormationManagePanelHandler formationInfoHandler;
        public Action<uint> OnClickTab;
        public FormationShowInfo(uint id)
        {
            this._id = id;
        }
        public override uint DataId()
        {
            return this._id;
        }
    }
}
